// Stand-in for UnityEngine.Time (Unity engine): a clock that advances by a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 0.02f;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = Step;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float deltaTime
        {
            // deltaTime is a fixed 0.02 times timeScale here, unlike Unity, where it is the
            // measured length of the last frame.
            get { return Step * timeScale; }
        }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            realtimeSinceStartup += Step;
        }

        internal static void Reset()
        {
            time = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
