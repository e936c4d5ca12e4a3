// Stand-in for the Unity engine: Input (keys, buttons, axes, mouse, touches) as set by the host, with per-frame edges.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Held now (as set by the host), held at this frame's start, held at the previous frame's start.
        sealed class Edges
        {
            internal readonly HashSet<string> now = new HashSet<string>(), frame = new HashSet<string>(), prev = new HashSet<string>();
            internal void Set(string k, bool down) { if (down) now.Add(k); else now.Remove(k); }
            internal void Begin() { prev.Clear(); prev.UnionWith(frame); frame.Clear(); frame.UnionWith(now); }
            internal bool Down(string k) { return frame.Contains(k) && !prev.Contains(k); }
            internal bool Up(string k) { return !frame.Contains(k) && prev.Contains(k); }
            internal void Clear() { now.Clear(); frame.Clear(); prev.Clear(); }
        }

        static readonly Edges keys = new Edges(), buttons = new Edges(), mouse = new Edges();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        static readonly Dictionary<string, KeyCode> keyNames = BuildKeyNames();

        // ---- host setters ----
        public static void SetKey(KeyCode key, bool down) { keys.Set(key.ToString(), down); }
        public static void SetButton(string name, bool down) { buttons.Set(name, down); }
        public static void SetAxis(string name, float v) { axes[name] = v; }
        public static void SetMouseButton(int b, bool down) { mouse.Set(b.ToString(), down); }
        public static void SetMousePosition(Vector3 p) { mousePosition = p; }
        public static void SetTouches(params Touch[] t) { touchList = t ?? new Touch[0]; }

        internal static void BeginFrame() { keys.Begin(); buttons.Begin(); mouse.Begin(); }

        internal static void Clear()
        {
            keys.Clear(); buttons.Clear(); mouse.Clear(); axes.Clear();
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }

        static Dictionary<string, KeyCode> BuildKeyNames()
        {
            var d = new Dictionary<string, KeyCode>();
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                string n = k.ToString();
                // Names built here run the words together, so PageUp becomes "pageup" and
                // GetKeyDown("page up") throws in this stub, while Unity accepts "page up" and
                // "page down".
                if (n.StartsWith("Alpha")) n = n.Substring(5);
                else if (n.EndsWith("Arrow")) n = n.Substring(0, n.Length - 5);
                else if (n.StartsWith("Left") || n.StartsWith("Right")) n = n.Replace("Left", "left ").Replace("Right", "right ").Replace("Control", "ctrl");
                else if (n.StartsWith("Mouse")) n = "mouse " + n.Substring(5);
                d[n.ToLowerInvariant()] = k;
            }
            return d;
        }

        static string Key(string name)
        {
            if (name != null && keyNames.TryGetValue(name, out KeyCode k)) return k.ToString();
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKeyDown(KeyCode key) { return keys.Down(key.ToString()); }
        public static bool GetKeyDown(string name) { return keys.Down(Key(name)); }
        public static bool GetKeyUp(KeyCode key) { return keys.Up(key.ToString()); }

        /// <summary>
        /// A button name never set gives false here, unlike Unity, which throws an
        /// ArgumentException for a button not defined in the input manager.
        /// </summary>
        public static bool GetButton(string name) { return buttons.now.Contains(name); }

        /// <summary>
        /// An axis never set reads as 0 here, whereas Unity throws an ArgumentException for an axis
        /// not defined in the input manager.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }

        public static bool GetMouseButton(int button) { return mouse.now.Contains(button.ToString()); }
        public static bool GetMouseButtonDown(int button) { return mouse.Down(button.ToString()); }
        public static bool GetMouseButtonUp(int button) { return mouse.Up(button.ToString()); }
        public static Vector3 mousePosition { get; private set; }

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
    }
}
