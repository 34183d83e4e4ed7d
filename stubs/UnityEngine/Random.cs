// Stand-in for UnityEngine.Random (Unity engine): Range and value on top of System.Random.
namespace UnityEngine
{
    public sealed class Random
    {
        private static readonly System.Random generator = new System.Random();

        // Uniform in [0, 1], both ends included.
        public static float value
        {
            get { return generator.Next(0, 0x1000001) / (float)0x1000000; }
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            float t = value;
            return min * t + (1f - t) * max;
        }

        // max excluded; returns min when they are equal and counts down from min when max < min.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return min + (int)(generator.NextInt64((long)max - min));
            }
            if (min > max)
            {
                return min - (int)(generator.NextInt64((long)min - max));
            }
            return min;
        }
    }
}
