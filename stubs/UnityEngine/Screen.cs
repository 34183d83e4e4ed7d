// Stand-in for UnityEngine.Screen (Unity engine): a phone screen of fixed size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }
}
