// Stand-in for the Unity engine: Input as a device stand-in (keys, buttons, axes, joysticks, touches) set by the host.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Keeps host-set device state in static sets. NewFrame copies each live key and button set
    /// into a frame snapshot and moves the older snapshot into the previous set, so Down and Up
    /// queries compare live state with that older snapshot. Reset empties all of it.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>(), keysFrame = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsPrev = new HashSet<string>(), buttonsFrame = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly Regex joyButton = new Regex(@"^joystick (?:([1-8]) )?button (\d+)$", RegexOptions.IgnoreCase);
        static string[] joystickNames = new string[0];
        static Vector3 mouse;
        static bool touchSupport;

        // Stand-in-only setters for the host and tests.
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool down)
        {
            KeyCode k;
            if (JoystickKey(name, out k)) SetKey(k, down);
            else if (down) buttons.Add(name); else buttons.Remove(name);
        }
        public static void SetJoystickNames(params string[] names) { joystickNames = names == null ? new string[0] : (string[])names.Clone(); }
        public static void SetTouches(params Touch[] t) { touchList.Clear(); if (t != null) touchList.AddRange(t); }
        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetTouchSupported(bool supported) { touchSupport = supported; }

        internal static void NewFrame()
        {
            keysPrev.Clear(); keysPrev.UnionWith(keysFrame); keysFrame.Clear(); keysFrame.UnionWith(keys);
            buttonsPrev.Clear(); buttonsPrev.UnionWith(buttonsFrame); buttonsFrame.Clear(); buttonsFrame.UnionWith(buttons);
        }

        internal static void Reset()
        {
            keys.Clear(); keysPrev.Clear(); keysFrame.Clear();
            buttons.Clear(); buttonsPrev.Clear(); buttonsFrame.Clear();
            axes.Clear(); touchList.Clear();
            joystickNames = new string[0]; mouse = default(Vector3); touchSupport = false;
        }

        static bool JoystickKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            Match m = name == null ? null : joyButton.Match(name);
            if (m == null || !m.Success) return false;
            int n = int.Parse(m.Groups[2].Value);
            if (n > 19) return false;
            key = m.Groups[1].Success ? KeyCode.Joystick1Button0 + (int.Parse(m.Groups[1].Value) - 1) * 20 + n : KeyCode.JoystickButton0 + n;
            return true;
        }

        // JoystickButtonN is button N of any joystick.
        static bool Held(HashSet<KeyCode> set, KeyCode key)
        {
            if (set.Contains(key)) return true;
            if (key < KeyCode.JoystickButton0 || key > KeyCode.JoystickButton19) return false;
            for (int j = 0; j < 8; j++) if (set.Contains(KeyCode.Joystick1Button0 + j * 20 + (key - KeyCode.JoystickButton0))) return true;
            return false;
        }

        public static bool GetKey(KeyCode key) { return Held(keys, key); }
        public static bool GetKeyDown(KeyCode key) { return Held(keys, key) && !Held(keysPrev, key); }
        public static bool GetKeyUp(KeyCode key) { return !Held(keys, key) && Held(keysPrev, key); }

        public static bool GetButton(string buttonName)
        {
            KeyCode k;
            return JoystickKey(buttonName, out k) ? GetKey(k) : buttons.Contains(buttonName);
        }
        public static bool GetButtonDown(string buttonName)
        {
            KeyCode k;
            return JoystickKey(buttonName, out k) ? GetKeyDown(k) : buttons.Contains(buttonName) && !buttonsPrev.Contains(buttonName);
        }
        public static bool GetButtonUp(string buttonName)
        {
            KeyCode k;
            return JoystickKey(buttonName, out k) ? GetKeyUp(k) : !buttons.Contains(buttonName) && buttonsPrev.Contains(buttonName);
        }

        /// <summary>
        /// An axis name that was never set reads 0 here, whereas Unity throws for an axis not
        /// defined in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>
        /// Same value as GetAxis here; in Unity only GetAxis applies smoothing.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static bool touchSupported { get { return touchSupport; } }
        public static Vector3 mousePosition { get { return mouse; } }
    }
}
