// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in a JSON file (env UNITY_PLAYERPREFS, else under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> i = new Dictionary<string, int>();
            public Dictionary<string, float> f = new Dictionary<string, float>();
            public Dictionary<string, string> s = new Dictionary<string, string>();
        }

        static string s_path;
        static Data s_data;

        public static string Path
        {
            get
            {
                return s_path ?? (s_path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")
                    ?? System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json"));
            }
            set { s_path = value; s_data = null; }
        }

        static Data D
        {
            get
            {
                if (s_data == null)
                {
                    s_data = File.Exists(Path) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(Path)) ?? new Data() : new Data();
                }
                return s_data;
            }
        }

        public static void Save()
        {
            var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path, JsonConvert.SerializeObject(D, Formatting.Indented));
        }

        static void Remove(string key) { D.i.Remove(key); D.f.Remove(key); D.s.Remove(key); }

        public static void SetInt(string key, int value) { Remove(key); D.i[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); D.f[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); D.s[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return D.i.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return D.f.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return D.s.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key) { return D.i.ContainsKey(key) || D.f.ContainsKey(key) || D.s.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); Save(); }
        public static void DeleteAll() { s_data = new Data(); Save(); }
    }
}
