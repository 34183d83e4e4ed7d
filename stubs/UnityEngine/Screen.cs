// Stand-in for UnityEngine.Screen (Unity engine): a phone screen of fixed size.
namespace UnityEngine
{
    /// <summary>
    /// These are fixed, settable fields. Unity instead reads width, height and dpi from the device.
    /// </summary>
    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
        public static float dpi = 240f;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
