// Stand-in for the Unity engine: Screen, Resolution, Cursor, SystemInfo and SystemLanguage (display and device data the host can set).
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        static int w, h;
        static float screenDpi;
        static Resolution current;
        static Resolution[] modes;

        static Screen() { Reset(); }

        // Stand-in-only setters for the host and tests.
        public static void SetResolutions(params Resolution[] r) { modes = r == null ? new Resolution[0] : (Resolution[])r.Clone(); }
        public static void SetDpi(float value) { screenDpi = value; }

        internal static void Reset()
        {
            w = 1920; h = 1080; screenDpi = 96f; fullScreen = true;
            current = new Resolution { width = 1920, height = 1080 };
            modes = new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
            Cursor.Reset(); SystemInfo.Reset();
        }

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static float dpi { get { return screenDpi; } }
        public static bool fullScreen { get; set; }
        // The display's mode: follows the game's resolution while it is fullscreen.
        public static Resolution currentResolution { get { return current; } }
        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            // Width and height change at once here, whereas Unity applies a resolution change only
            // at the end of the frame.
            w = width; h = height; fullScreen = fullscreen;
            if (fullscreen) current = new Resolution { width = width, height = height };
        }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static void Reset() { visible = true; lockState = CursorLockMode.None; }
    }

    public static class SystemInfo
    {
        // Settable by the host and tests (read-only in Unity).
        public static string operatingSystem { get; set; } = "Linux";
        public static string deviceModel { get; set; } = "PC";
        internal static void Reset() { operatingSystem = "Linux"; deviceModel = "PC"; }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
        Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42
    }
}
