// Stand-in for the Unity engine: Time, advanced by EngineHost.Step (scaled game time and unscaled frame time).
namespace UnityEngine
{
    public static class Time
    {
        internal static double t, real, levelStart;
        static float scale = 1f;

        public static float time { get { return (float)t; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeSinceLevelLoad { get { return (float)(t - levelStart); } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float frameDelta)
        {
            frameCount++;
            unscaledDeltaTime = frameDelta;
            deltaTime = frameDelta * scale;
            t += deltaTime;
            real += frameDelta;
        }

        internal static void ResetClock()
        {
            t = real = levelStart = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = unscaledDeltaTime = fixedTime = 0f;
            frameCount = 0;
        }
    }
}
