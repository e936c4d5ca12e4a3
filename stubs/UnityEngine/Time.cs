// Stand-in for the Unity engine: Time, advanced by EngineHost.Step (scaled game time).
namespace UnityEngine
{
    public static class Time
    {
        internal static double t;
        static float scale = 1f;

        public static float time { get { return (float)t; } }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float frameDelta)
        {
            frameCount++;
            // Scaled frame delta with no cap, unlike Unity, which limits deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = frameDelta * scale;
            t += deltaTime;
        }

        internal static void ResetClock()
        {
            t = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = fixedTime = 0f;
            frameCount = 0;
        }
    }
}
