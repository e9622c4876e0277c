// Stands in for UnityEngine.Input and Touch (pointer state, set by the host and tests).
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly bool[] s_held = new bool[3];
        static readonly int[] s_downFrame = new int[3], s_upFrame = new int[3];
        static Touch[] s_touches = new Touch[0];

        static Input() { Clear(); Engine.Resetting += Clear; }

        static void Clear()
        {
            mousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) { s_held[i] = false; s_downFrame[i] = s_upFrame[i] = -1; }
            s_touches = new Touch[0];
        }

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => s_held[button];
        public static bool GetMouseButtonDown(int button) => s_downFrame[button] == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => s_upFrame[button] == Time.frameCount;

        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();

        // Team entry points for the host and tests: a press or release shows in the next frame run.
        public static void SetMousePosition(Vector3 pos) { mousePosition = pos; }

        public static void SetMouseButton(int button, bool down)
        {
            if (s_held[button] == down) return;
            s_held[button] = down;
            if (down) s_downFrame[button] = Time.frameCount + 1;
            else s_upFrame[button] = Time.frameCount + 1;
        }

        public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }
    }
}
