// Stand-in for the Unity engine's Input, Touch, Time and Screen (UnityEngine). There is no device
// here: the host sets the touches and the accelerometer, and the frame loop sets Time.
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

        public static Touch[] touches => (Touch[])s_touches.Clone();

        public static int touchCount => s_touches.Length;

        public static Vector3 acceleration => s_acceleration;

        // There is no mouse here: the pointer stays at the origin and no button goes down.
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetMouseButton(int button) => false;

        public static bool GetMouseButtonDown(int button) => false;

        public static bool GetMouseButtonUp(int button) => false;

        // Host: the touches seen from the next frame on, until set again.
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        public static void SetAcceleration(Vector3 acceleration) => s_acceleration = acceleration;

        internal static void ResetState()
        {
            s_touches = new Touch[0];
            s_acceleration = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1280;

        public static int height => 720;

        public static float dpi => 160f;
    }
}
