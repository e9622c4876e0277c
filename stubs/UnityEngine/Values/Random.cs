// Stands in for UnityEngine.Random (seedable random numbers).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rnd = new System.Random();

        /// <summary>
        /// Each Engine.Reset drops any InitState seed; Unity has no such reset.
        /// </summary>
        static Random() { Engine.Resetting += () => s_rnd = new System.Random(); }

        public static void InitState(int seed) { s_rnd = new System.Random(seed); }
        public static int Range(int min, int max) => max <= min ? min : s_rnd.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * (float)(s_rnd.Next(0, 16777217) / 16777216.0);
    }
}
