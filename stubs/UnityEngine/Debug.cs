// Stand-in for the Unity engine: Debug, logging into Debug.logged (and the console when Debug.echo is set).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        // Stand-in only: every logged line as "Log: msg" / "Warning: msg" / "Error: msg".
        public static readonly List<string> logged = new List<string>();
        public static bool echo;
        // Settable by the host (read-only in Unity).
        public static bool isDebugBuild { get; set; }

        internal static void Reset() { logged.Clear(); }

        static void Add(string kind, object message)
        {
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            logged.Add(line);
            if (echo) Console.WriteLine(line);
        }

        public static void Log(object message) { Add("Log", message); }
        public static void LogWarning(object message) { Add("Warning", message); }
        public static void LogError(object message) { Add("Error", message); }
        public static void LogFormat(string format, params object[] args) { Add("Log", string.Format(format, args)); }
        public static void LogException(Exception exception) { Add("Error", exception == null ? null : exception.GetType().Name + ": " + exception.Message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
