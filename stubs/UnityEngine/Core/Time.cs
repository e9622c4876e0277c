// Stands in for UnityEngine.Time (game time advanced by the engine loop's fixed step).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FixedStep;
        public static int frameCount { get; internal set; }
    }
}
