// Stand-in for Unity's Time (UnityEngine): game time advanced by the frame loop, 1/60 s per frame
// scaled by timeScale; real time advances 1/60 s per frame too (the host's clock is the frame count).
namespace UnityEngine
{
    public static class Time
    {
        const float FrameSeconds = 1f / 60f;
        static double time_, realtime;

        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)time_; } }
        public static float realtimeSinceStartup { get { return (float)realtime; } }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameSeconds * timeScale;
            unscaledDeltaTime = FrameSeconds;
            time_ += deltaTime;
            realtime += FrameSeconds;
        }
    }
}
