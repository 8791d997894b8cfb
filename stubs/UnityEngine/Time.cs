// Stand-in for the Unity engine: Time (frames of 0.02 s real time, scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 0.02f;

        internal static double now;
        internal static double fixedNow;
        internal static double fixedAccumulator;
        internal static float frameDelta = FrameLength;
        internal static float fixedDelta = FrameLength;
        internal static float scale = 1f;
        internal static bool inFixedStep;

        public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }
        public static float deltaTime { get { return inFixedStep ? fixedDelta : frameDelta; } }
        public static float smoothDeltaTime { get { return frameDelta; } }
        public static float unscaledDeltaTime { get { return FrameLength; } }

        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = value; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            now = fixedNow = fixedAccumulator = 0;
            frameDelta = FrameLength;
            fixedDelta = FrameLength;
            scale = 1f;
            inFixedStep = false;
        }

        // Start of a frame: real time moves 0.02 s, game time by that times timeScale.
        internal static void BeginFrame()
        {
            double step = 0.02 * scale;
            frameDelta = (float)step;
            now += step;
            fixedAccumulator += step;
        }

        // Game-time comparisons allow for the float steps adding up.
        internal static bool Reached(double at)
        {
            return now + 1e-6 >= at;
        }
    }
}
