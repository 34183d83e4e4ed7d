// Stand-in for UnityEngine.Input (Unity engine): nothing is touched or pressed unless a test sets
// the touches, the mouse or the keys here.
namespace UnityEngine
{
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static bool[] mouseButton = new bool[3];
        public static bool[] mouseButtonDown = new bool[3];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return mouseButton[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseButtonDown[button];
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }
}
