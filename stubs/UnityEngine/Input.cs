// Stand-in for the Unity engine's Input and IMGUI (GUI, GUILayout, GUISkin, GUIStyle): a state the
// host sets (keys, mouse buttons, mouse position, scroll) and IMGUI labels the host can read and click.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPlus = 270, KeypadMinus = 269, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static Vector3 mouse, lastMouse;
        static float scroll;
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear();
            Array.Clear(mouseHeld); Array.Clear(mouseDown); Array.Clear(mouseUp);
            mouse = lastMouse = Vector3.zero; scroll = 0;
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); Array.Clear(mouseDown); Array.Clear(mouseUp);
            lastMouse = mouse; scroll = 0;
        }
        // ---- the host's side ----
        public static void PressKey(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void ReleaseKey(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !mouseHeld[button]) mouseDown[button] = true;
            if (!pressed && mouseHeld[button]) mouseUp[button] = true;
            mouseHeld[button] = pressed;
        }
        public static void SetMousePosition(Vector3 p) { mouse = p; }
        public static void Scroll(float delta) { scroll += delta; }

        // ---- the scripts' side ----
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        /// <summary>
        /// Key names are parsed with Enum.TryParse against KeyCode member names, ignoring case, and
        /// an unknown name gives false. Unity reads its own key names, such as "left shift", and
        /// throws ArgumentException for an unknown one.
        /// </summary>
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyUp(k);
        public static bool GetMouseButton(int b) => mouseHeld[b];
        public static bool GetMouseButtonDown(int b) => mouseDown[b];
        public static bool GetMouseButtonUp(int b) => mouseUp[b];
        public static Vector3 mousePosition => mouse;
        public static float GetAxis(string name)
        {
            switch (name)
            {
                // Horizontal and Vertical jump straight to -1, 0 or 1 from the keys held. Unity's
                // default axes ease toward these values over several frames.
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X": return (mouse.x - lastMouse.x) * 0.1f;
                case "Mouse Y": return (mouse.y - lastMouse.y) * 0.1f;
                case "Mouse ScrollWheel": return scroll;
                default: throw new ArgumentException($"Input Axis {name} is not setup.");
            }
        }
    }

    // ---- IMGUI ----
    public class GUIStyle { }
    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle[] customStyles { get; set; } = { new GUIStyle() };
    }
    public class GUILayoutOption { }
    public static class GUI
    {
        static GUISkin skinValue;
        public static GUISkin skin { get => skinValue ??= ScriptableObject.CreateInstance<GUISkin>(); set => skinValue = value; }
    }
    public static class GUILayout
    {
        static List<string> building = new List<string>();
        static readonly HashSet<string> clicks = new HashSet<string>();
        /// <summary>The labels and buttons drawn by OnGUI in the last frame.</summary>
        public static IReadOnlyList<string> Screen { get; private set; } = new List<string>();
        /// <summary>Host: the next GUILayout.Button with this text returns true once.</summary>
        public static void Click(string text) => clicks.Add(text);
        internal static void Reset() { building = new List<string>(); Screen = new List<string>(); clicks.Clear(); }
        internal static void BeginFrame() { building = new List<string>(); }
        internal static void EndFrame() { Screen = building; }
        public static void Label(string text, params GUILayoutOption[] o) => building.Add(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) => building.Add(text);
        public static bool Button(string text, params GUILayoutOption[] o) { building.Add("[" + text + "]"); return clicks.Remove(text); }
        /// <summary>
        /// Areas do nothing here, and the styles and layout options passed to Label and Button are
        /// ignored, so there is no layout or hit testing as in Unity.
        /// </summary>
        public static void BeginArea(Rect r) { }
        public static void BeginArea(Rect r, GUIStyle style) { }
        public static void EndArea() { }
    }
}
