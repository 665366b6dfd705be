// Stand-in for the Unity engine: PlayerPrefs, a key/value store written through to a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        // key -> [type ("int"/"float"/"string"), value in invariant culture]
        static Dictionary<string, string[]> data;
        static string path;

        static Dictionary<string, string[]> Data
        {
            get
            {
                if (data != null) return data;
                string dir = Application.persistentDataPath;
                path = string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
                if (path != null && File.Exists(path))
                {
                    try { data = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)); }
                    catch (Exception) { data = null; }
                }
                if (data == null) data = new Dictionary<string, string[]>();
                return data;
            }
        }

        /// <summary>Stand-in only: forgets the in-memory values, as a restart of the game would (the file stays).</summary>
        public static void Reset() { data = null; path = null; }

        static string Get(string key, string type)
        {
            string[] e;
            return key != null && Data.TryGetValue(key, out e) && e != null && e.Length == 2 && e[0] == type ? e[1] : null;
        }

        static void Set(string key, string type, string value)
        {
            if (key == null) throw new ArgumentNullException("key");
            Data[key] = new[] { type, value };
            // Every change writes the whole file at once, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v; string s = Get(key, "int");
            return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v; string s = Get(key, "float");
            return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

        public static bool HasKey(string key) { return key != null && Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (key != null && Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save()
        {
            var d = Data;
            if (path == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(d));
        }
    }
}
