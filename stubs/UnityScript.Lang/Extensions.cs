// Stand-in for the UnityScript runtime (UnityScript.Lang): the 'length' property UnityScript adds to built-in arrays.
namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(this System.Array array)
        {
            return array.Length;
        }
    }
}
