// Stand-in for the Unity engine's PlayerPrefs: int, float and string values by key, read from and
// written to PlayerPrefs.json under Application.persistentDataPath. As in the engine, changes
// reach the file on Save or when the application quits.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The player's preferences, kept in a file between runs.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store _store;
        static string _path;

        static PlayerPrefs() { Application.quitting += Save; }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        /// <summary>The values, read from the file the first time and again if the data folder changed.</summary>
        static Store Values
        {
            get
            {
                var path = FilePath;
                if (_store != null && _path == path) return _store;
                _path = path;
                _store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                return _store;
            }
        }

        static void Remove(string key)
        {
            Values.ints.Remove(key); Values.floats.Remove(key); Values.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { Remove(key); Values.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); Values.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Values.strings[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) { return Values.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key) { return Values.ints.ContainsKey(key) || Values.floats.ContainsKey(key) || Values.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); }
        public static void DeleteAll() { Values.ints.Clear(); Values.floats.Clear(); Values.strings.Clear(); }

        /// <summary>A new run of the player reads the values from the file again.</summary>
        internal static void Reset() { _store = null; }

        public static void Save()
        {
            if (_store != null) File.WriteAllText(_path, JsonSerializer.Serialize(_store));
        }
    }
}
