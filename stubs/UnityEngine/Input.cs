// Stand-in for UnityEngine.Input (Unity engine): nothing is touched or pressed unless a test sets
// the touches, the mouse or the keys here.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static bool[] mouseButton = new bool[3];
        public static bool[] mouseButtonDown = new bool[3];
        public static bool[] mouseButtonUp = new bool[3];
        public static Vector3 acceleration;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseButtonUp[button];
        }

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

    /// <summary>
    /// This stub holds only position and phase. Unity's Touch also carries fingerId, deltaPosition,
    /// tapCount and more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        C = 99,
        Escape = 27,
        Space = 32,
        RightArrow = 275,
        LeftArrow = 276,
        RightControl = 305,
        LeftControl = 306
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
