// Stand-in for Unity's PlayerPrefs: a key/value store kept in a JSON file (path set by the host).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal class Store
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
        }

        internal static string s_path = Path.Combine(Path.GetTempPath(), "game-playerprefs.json");
        private static Store s_store;

        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    s_store = File.Exists(s_path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(s_path)) : new Store();
                }
                return s_store;
            }
        }

        internal static void Unload() { s_store = null; }

        public static bool HasKey(string key) { return Data.Strings.ContainsKey(key) || Data.Ints.ContainsKey(key); }

        public static void SetString(string key, string value)
        {
            Data.Ints.Remove(key);
            Data.Strings[key] = value;
            // Every set or delete writes the whole store to the JSON file at once; Unity keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }

        public static string GetString(string key)
        {
            string v;
            return Data.Strings.TryGetValue(key, out v) ? v : "";
        }

        public static void SetInt(string key, int value)
        {
            Data.Strings.Remove(key);
            Data.Ints[key] = value;
            Save();
        }

        public static int GetInt(string key)
        {
            int v;
            return Data.Ints.TryGetValue(key, out v) ? v : 0;
        }

        public static void DeleteKey(string key)
        {
            Data.Strings.Remove(key);
            Data.Ints.Remove(key);
            Save();
        }

        public static void Save()
        {
            string dir = Path.GetDirectoryName(s_path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(s_path, JsonSerializer.Serialize(Data));
        }
    }
}
