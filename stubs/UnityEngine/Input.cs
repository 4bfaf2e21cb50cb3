// Stand-in for the engine: device input, fed by the player's script.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, PageUp, PageDown, D, L, Z }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 s_Mouse, s_PrevMouse;
        static readonly bool[] s_Buttons = new bool[3], s_PrevButtons = new bool[3];
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>();
        static string s_InputString = "";
        static float s_Scroll;

        // ---- fed by the player ----
        public static void SetMouse(float x, float y) { s_Mouse = new Vector3(x, y, 0f); }
        public static void SetButton(int button, bool down) { s_Buttons[button] = down; }
        public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
        public static void SetInputString(string text) { s_InputString = text; }
        public static void SetScroll(float delta) { s_Scroll = delta; }
        internal static void EndFrame()
        {
            s_PrevMouse = s_Mouse;
            for (int i = 0; i < 3; i++) s_PrevButtons[i] = s_Buttons[i];
            s_PrevKeys.Clear();
            s_PrevKeys.UnionWith(s_Keys);
            s_InputString = "";
            s_Scroll = 0f;
        }
        internal static void Reset()
        {
            s_Keys.Clear();
            for (int i = 0; i < 3; i++) s_Buttons[i] = false;
            EndFrame();
        }

        // ---- read by the scripts ----
        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static bool GetMouseButton(int button) { return s_Buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Buttons[button] && !s_PrevButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_Buttons[button] && s_PrevButtons[button]; }
        /// <summary>
        /// Only "Fire1" is known, and only the left mouse button drives it, so any other name gives
        /// false. Unity instead throws an ArgumentException for a button its input settings do not
        /// define.
        /// </summary>
        public static bool GetButton(string name) { return name == "Fire1" && GetMouseButton(0); }
        public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
        public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_PrevKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Keys.Contains(key) && s_PrevKeys.Contains(key); }
        public static string inputString { get { return s_InputString; } }
        public static bool anyKey { get { return s_Keys.Count > 0 || s_Buttons[0] || s_Buttons[1] || s_Buttons[2]; } }
        public static bool anyKeyDown { get { return GetMouseButtonDown(0) || GetMouseButtonDown(1) || !s_PrevKeys.IsSupersetOf(s_Keys); } }
        public static float GetAxis(string name) { return name == "Mouse ScrollWheel" ? s_Scroll : 0f; }

        /// <summary>One touch that mirrors the left button.</summary>
        public static Touch[] touches
        {
            // On desktop, Unity reports no touches for the mouse. Here the left button acts as
            // finger 0 while it is held, and also on the first frame it reads as released.
            get
            {
                if (!s_Buttons[0] && !s_PrevButtons[0]) return new Touch[0];
                Vector2 delta = (Vector2)(s_Mouse - s_PrevMouse);
                TouchPhase phase = !s_PrevButtons[0] ? TouchPhase.Began : !s_Buttons[0] ? TouchPhase.Ended : delta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
                return new[] { new Touch { fingerId = 0, position = s_Mouse, deltaPosition = delta, phase = phase } };
            }
        }
        public static int touchCount { get { return touches.Length; } }
    }
}
