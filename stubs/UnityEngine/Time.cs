// Stand-in for the Unity engine: game time, advanced by the frame loop, written from what the game's code calls.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch realTime = Stopwatch.StartNew();

        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)realTime.Elapsed.TotalSeconds;

        internal static void BeginFrame()
        {
            frameCount++;
            // Every frame is 1/60 s unscaled: the game runs on simulated time, one frame at a time.
            deltaTime = 1f / 60f * timeScale;
            time += deltaTime;
        }
    }
}
