// Stand-in for UnityEngine.Time: follows the frames that Engine.Step runs. Real time is the sum
// of the unscaled frame lengths, so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        private static double scaledTotal;
        private static double unscaledTotal;
        private static double fixedTotal;
        private static float frameDelta;
        private static bool inFixed;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static int frameCount { get; private set; }

        // Inside FixedUpdate these give the fixed step, as in Unity.
        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : frameDelta; }
        }

        public static float time
        {
            get { return (float)(inFixed ? fixedTotal : scaledTotal); }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTotal; }
        }

        public static float realtimeSinceStartup
        {
            // This is the sum of the unscaled frame lengths, not the wall-clock time that Unity
            // reports.
            get { return (float)unscaledTotal; }
        }

        internal static bool FixedStepDue
        {
            get { return fixedDeltaTime > 0f && fixedTotal + fixedDeltaTime <= scaledTotal + 1e-6; }
        }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            frameDelta = unscaled * timeScale;
            unscaledTotal += unscaled;
            scaledTotal += frameDelta;
        }

        internal static void BeginFixed()
        {
            fixedTotal += fixedDeltaTime;
            inFixed = true;
        }

        internal static void EndFixed()
        {
            inFixed = false;
        }

        internal static void Reset()
        {
            scaledTotal = unscaledTotal = fixedTotal = 0;
            frameDelta = 0f;
            frameCount = 0;
            inFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
