// Stand-in for Unity's Time: a fixed 1/30 s frame, scaled by timeScale; advanced by Host.Frame.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unow;
        static float scale = 1;

        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
        public static float deltaTime { get; private set; } = 1f / 30;
        public static float unscaledDeltaTime => 1f / 30;
        public static float time => (float)now;
        public static float unscaledTime => (float)unow;
        public static int frameCount { get; private set; }

        internal static void Step()
        {
            frameCount++;
            deltaTime = scale / 30;
            now += deltaTime;
            unow += 1.0 / 30;
        }

        internal static void Reset()
        {
            now = unow = 0;
            frameCount = 0;
            scale = 1;
            deltaTime = 1f / 30;
        }
    }
}
