// Stand-in for Unity's UnityEngine.Input (no devices): the host presses keys and clicks the mouse through
// Input.PressKey / Input.ClickMouse; a press or click counts for the next frame only (cleared on EngineHost.FrameEnded),
// a click being button down and up in that frame.
// No touches, no accelerometer, no on-screen keyboard; the location service is never enabled by the user.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKey => keys.Count > 0 || buttons.Count > 0;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static bool GetMouseButtonUp(int button) => buttons.Contains(button);

        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration => Vector3.zero;
        public static LocationService location { get; } = new LocationService();

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
            Listen();
        }

        public static void ClickMouse(int button, Vector3 position)
        {
            mousePosition = position;
            buttons.Add(button);
            Listen();
        }

        static void Listen()
        {
            EngineHost.FrameEnded -= Clear;
            EngineHost.FrameEnded += Clear;
        }

        static void Clear()
        {
            keys.Clear();
            buttons.Clear();
        }
    }

    public static class TouchScreenKeyboard
    {
        public static bool isSupported => false;
        public static bool visible => false;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
    }

    public class LocationService
    {
        public bool isEnabledByUser => false;
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData => default;
        public void Start() => status = LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }
}
