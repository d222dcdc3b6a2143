// Stand-in for the Unity engine's Input, Touch, Time and Screen (UnityEngine). There is no device
// here: the host sets the touches, the accelerometer and the mouse, and the frame loop sets Time.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_acceleration;
        static Vector3 s_mousePosition;
        static bool s_mouseDown;
        static int s_downFrame = -1;
        static int s_upFrame = -1;

        public static Touch[] touches => (Touch[])s_touches.Clone();

        public static int touchCount => s_touches.Length;

        public static Vector3 acceleration => s_acceleration;

        public static Vector3 mousePosition => s_mousePosition;

        // Only the left button (0) exists here.
        public static bool GetMouseButton(int button) => button == 0 && s_mouseDown;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_downFrame == Time.frameCount;

        public static bool GetMouseButtonUp(int button) => button == 0 && s_upFrame == Time.frameCount;

        // Host: the touches seen from the next frame on, until set again.
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        public static void SetAcceleration(Vector3 acceleration) => s_acceleration = acceleration;

        // Host: a press or release is reported by GetMouseButtonDown/Up during the next frame only.
        public static void SetMouse(Vector3 position, bool down)
        {
            s_mousePosition = position;
            if (down && !s_mouseDown)
            {
                s_downFrame = Time.frameCount + 1;
            }
            else if (!down && s_mouseDown)
            {
                s_upFrame = Time.frameCount + 1;
            }
            s_mouseDown = down;
        }

        internal static void ResetState()
        {
            s_touches = new Touch[0];
            s_acceleration = Vector3.zero;
            s_mousePosition = Vector3.zero;
            s_mouseDown = false;
            s_downFrame = -1;
            s_upFrame = -1;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1280;

        public static int height => 720;

        public static float dpi => 160f;
    }
}
