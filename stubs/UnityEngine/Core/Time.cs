// Stand-in for the Unity engine (UnityEngine.Time), not the engine itself.
// Every value comes from EngineHost.Frame, never from the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static float dt, udt, t, ut;

        public static float deltaTime => dt;
        public static float unscaledDeltaTime => udt;
        public static float time => t;
        public static float realtimeSinceStartup => ut;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
