/*
 * Keeps debug-drawing settings in static fields that last for the whole process: whether rays are
 * drawn and how long they last. Both are set and read through plain properties with no checks.
 */
using UnityEngine;

namespace Brarorix.Concept.Global
{
    public static class VisualDebug
    {
        private const string DrawRaysKey = "DrawDebugRays";
        private const string LifeTimeKey = "DebugRaysLifeTime";

        /// <summary>
        /// Set by the first InitParametrs call and never reset, so every later call returns at
        /// once.
        /// </summary>
        private static bool                     inited;
        private static bool                     isDrawRays;
        private static float                    raysLifeTime;

        public static bool IsDrawRays
        {
            set => isDrawRays = value;

            get => isDrawRays;
        }

        public static float RaysLifeTime
        {
            set => raysLifeTime = value;

            get => raysLifeTime;
        }
        public static void InitParametrs()
        {
            if (inited)
                return;

            inited = true;
        }

        public static void DrawRay(Vector3 origin, Vector3 direction, Color color)
        {
        }

        public static void DrawCross(Vector3 origin, float size, Color color)
        {
        }
    }
}
