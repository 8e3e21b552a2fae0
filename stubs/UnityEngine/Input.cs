// Stand-in for the Unity engine: Time and Input as static state that a host program sets each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
        public static float timeSinceLevelLoad;
    }

    /// The host presses and releases keys and mouse buttons; Down and Up hold for the frame that follows.
    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        public static void PressButton(string name) { buttonsDown.Add(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        /// Called by the frame loop at the end of a frame: this frame's Down and Up are over.
        public static void EndFrame() { down.Clear(); up.Clear(); buttonsDown.Clear(); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(FromName(name)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }

        static KeyCode FromName(string name)
        {
            return name.Length == 1 ? (KeyCode)char.ToLowerInvariant(name[0]) : KeyCode.None;
        }
    }
}
