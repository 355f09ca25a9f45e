// Part of the stand-in for the Unity engine: the clock, advanced by the player loop one frame at a time.
// Scaled time follows timeScale; unscaled time does not. Inside FixedUpdate, deltaTime is the fixed step,
// as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        private static float frameDeltaTime;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static bool inFixedTimeStep { get; private set; }

        public static float deltaTime
        {
            get { return inFixedTimeStep ? fixedDeltaTime : frameDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            frameDeltaTime = seconds * timeScale;
            time += frameDeltaTime;
        }

        /// <summary>Starts the next fixed step if scaled time has reached it; FixedUpdate runs once a step.</summary>
        internal static bool NextFixedStep()
        {
            inFixedTimeStep = fixedDeltaTime > 0f && fixedTime + fixedDeltaTime <= time + 1E-05f;
            if (inFixedTimeStep)
            {
                fixedTime += fixedDeltaTime;
            }
            return inFixedTimeStep;
        }

        internal static void Reset()
        {
            time = fixedTime = frameDeltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedTimeStep = false;
        }
    }
}
