// Stand-in for UnityEngine's Input (the Unity engine is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    // The host sets keys, buttons and the pointer. "Down"/"up" edges last until the end of the next Host.Step,
    // so a key pressed and released between two frames still reads as GetKeyDown in the next one.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        internal static Vector3 s_MousePosition;

        internal static void Set(KeyCode key, bool down)
        {
            if (down) { if (held.Add(key)) pressed.Add(key); }
            else if (held.Remove(key)) released.Add(key);
        }
        internal static void EndFrame() { pressed.Clear(); released.Clear(); }
        internal static void Reset() { held.Clear(); pressed.Clear(); released.Clear(); s_MousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => pressed.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => released.Contains(KeyCode.Mouse0 + button);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => pressed.Count > 0;
        public static Vector3 mousePosition => s_MousePosition;
    }
}
