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
        static Touch[] s_touches = new Touch[0];

        static Input() { Clear(); Engine.Resetting += Clear; }

        static void Clear()
        {
            mousePosition = Vector3.zero;
            s_touches = new Touch[0];
        }

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();

        // Entry points for the host and tests.
        public static void SetMousePosition(Vector3 pos) { mousePosition = pos; }

        public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }
    }
}
