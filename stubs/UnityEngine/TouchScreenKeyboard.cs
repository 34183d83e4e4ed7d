// Stand-in for UnityEngine.TouchScreenKeyboard (Unity engine): the phone's on-screen keyboard. It
// opens with the text it is given; a test may type into it and close it.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public string text;
        public bool done;

        /// <summary>
        /// keyboardType is ignored here.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return new TouchScreenKeyboard { text = text };
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default,
        ASCIICapable
    }
}
