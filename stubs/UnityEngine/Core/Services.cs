// Unity engine stand-in: Debug, Application and PlayerPrefs (kept in a file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Debug output goes to Engine.Log when it is set and to the console otherwise.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
        /// <summary>
        /// Empty body, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        static void Write(object message)
        {
            var line = message == null ? "Null" : message.ToString();
            if (Engine.Log != null) Engine.Log(line); else Console.WriteLine(line);
        }
    }

    public static class Application
    {
        public static readonly List<string> OpenedURLs = new List<string>();
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Always true here, where Unity gives false in edit mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path;

        static Dictionary<string, string> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_values == null || path != _path)
                {
                    _path = path;
                    _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return _values;
            }
        }
        /// <summary>
        /// Writes the file on every set, where Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); int r; return v != null && int.TryParse(v, out r) ? r : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key); float r; return v != null && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save() { var v = Values; File.WriteAllText(_path, JsonSerializer.Serialize(v)); }
    }
}
