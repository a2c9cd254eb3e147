// Stand-in for Unity's Input: stand-in-only setters put keys, mouse buttons, mouse position and touches for the next frame; Down/Up are true for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Space = 32,
        C = 99,
        F1 = 282, F2, F5 = 286, F9 = 290, F10,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_previous = new HashSet<KeyCode>();
        static Vector3 s_pendingMouse;
        static Touch[] s_pendingTouches = new Touch[0];

        static Input() { PlayerLoop.Resetting += Clear; }

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_held.Contains(key) && !s_previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_held.Contains(key) && s_previous.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        /// <summary>Stand-in only: holds (true) or releases (false) a key or mouse button from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) s_pending.Add(key);
            else s_pending.Remove(key);
        }

        /// <summary>Stand-in only: presses a key in the next frame and releases it in the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            SetKey(key, true);
            s_release.Add(key);
        }

        static readonly HashSet<KeyCode> s_release = new HashSet<KeyCode>();

        /// <summary>Stand-in only: the mouse position for the next frame.</summary>
        public static void SetMousePosition(Vector3 position) { s_pendingMouse = position; }

        /// <summary>Stand-in only: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] current) { s_pendingTouches = current; }

        internal static void BeginFrame()
        {
            s_previous.Clear();
            s_previous.UnionWith(s_held);
            s_held.Clear();
            s_held.UnionWith(s_pending);
            mousePosition = s_pendingMouse;
            touches = s_pendingTouches;
        }

        internal static void EndFrame()
        {
            foreach (KeyCode key in s_release) s_pending.Remove(key);
            s_release.Clear();
        }

        static void Clear()
        {
            s_pending.Clear();
            s_held.Clear();
            s_previous.Clear();
            s_release.Clear();
            s_pendingMouse = Vector3.zero;
            s_pendingTouches = new Touch[0];
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }
}
