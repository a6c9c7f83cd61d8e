// Stand-in for the Unity engine: the UnityEngine.Random number source, written from what the game's code calls.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;
        private static System.Random source = new System.Random();
        private static readonly object Gate = new object();

        public static void InitState(int seed)
        {
            lock (Gate)
            {
                source = new System.Random(seed);
            }
        }

        // Uniform in [0, 1], both ends included.
        public static float value
        {
            get
            {
                lock (Gate)
                {
                    return source.Next(Steps + 1) / (float)Steps;
                }
            }
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = value;
            return (float)(minInclusive + ((double)maxInclusive - minInclusive) * t);
        }

        // max excluded; min returned when the two are equal; a reversed range counts down from min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (Gate)
            {
                if (minInclusive == maxExclusive)
                {
                    return minInclusive;
                }

                return minInclusive < maxExclusive
                    ? (int)(minInclusive + (long)(source.NextDouble() * ((long)maxExclusive - minInclusive)))
                    : (int)(minInclusive - (long)(source.NextDouble() * ((long)minInclusive - maxExclusive)));
            }
        }
    }
}
