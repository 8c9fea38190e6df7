// Stand-in for UnityEngine (Unity engine): Time, advanced by the player loop.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_Time;
        private static float s_DeltaTime;
        private static float s_UnscaledTime;
        private static float s_UnscaledDeltaTime;
        private static float s_SmoothDeltaTime;
        private static int s_FrameCount;
        private static float s_TimeScale = 1f;

        /// <summary>
        /// This stub's time and deltaTime always give the values from the last Advance call, even
        /// inside FixedUpdate, where Unity gives fixedTime and fixedDeltaTime instead.
        /// </summary>
        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float realtimeSinceStartup
        {
            get { return (float)s_Clock.Elapsed.TotalSeconds; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float unscaledDelta)
        {
            if (unscaledDelta < 0f)
            {
                unscaledDelta = 0f;
            }
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_UnscaledTime += unscaledDelta;
            s_DeltaTime = System.Math.Min(unscaledDelta, maximumDeltaTime) * s_TimeScale;
            s_Time += s_DeltaTime;
            s_SmoothDeltaTime = s_SmoothDeltaTime <= 0f ? s_DeltaTime : s_SmoothDeltaTime * 0.8f + s_DeltaTime * 0.2f;
        }

    }
}
