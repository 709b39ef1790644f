// Stand-in for the Unity engine (UnityEngine.PlayerPrefs), not the engine itself.
// Kept in memory, loaded lazily from and saved on each change to playerprefs.json in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string file => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Prefs
        {
            get
            {
                if (store == null)
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                return store;
            }
        }

        internal static void Forget() { store = null; }

        public static void Save()
        {
            if (store == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }

        static void Remove(string key)
        {
            Prefs.ints.Remove(key);
            Prefs.floats.Remove(key);
            Prefs.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { Remove(key); Prefs.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Prefs.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Prefs.strings[key] = value; Save(); }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Prefs.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => Prefs.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }
}
