// Stands in for UnityEngine.Screen (screen size; 1280x720 unless the host sets another).
namespace UnityEngine
{
    public static class Screen
    {
        static Screen() { Engine.Resetting += () => SetResolution(1280, 720, false); }

        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }
}
