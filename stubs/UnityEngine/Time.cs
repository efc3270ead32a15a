// Stand-in for UnityEngine's Time (the Unity engine is not available here).
namespace UnityEngine
{
    // Advanced by Host.Step. Inside FixedUpdate, time and deltaTime are the fixed-step values.
    public static class Time
    {
        internal static double s_Time, s_FixedTime, s_UnscaledTime, s_Realtime, s_LevelLoadTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float fixedTime => (float)s_FixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// No smoothing is done: this returns deltaTime unchanged, unlike Unity, which averages it
        /// over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float realtimeSinceStartup => (float)s_Realtime;
        public static double realtimeSinceStartupAsDouble => s_Realtime;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);
        public static int frameCount => s_FrameCount;
        public static bool inFixedTimeStep => s_InFixedStep;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
                s_TimeScale = value;
            }
        }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_UnscaledTime = s_Realtime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
