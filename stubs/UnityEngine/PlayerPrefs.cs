// Part of the stand-in for the Unity engine: small typed preferences, kept in PlayerPrefs.json under
// Application.persistentDataPath and written on every change, so they survive a restart.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store store;
        private static string storePath;

        private static Store Current
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (store == null || path != storePath)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        public static void Save()
        {
            File.WriteAllText(storePath ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(Current));
        }

        public static bool HasKey(string key)
        {
            return Current.ints.ContainsKey(key) || Current.floats.ContainsKey(key) || Current.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Current.ints.Remove(key);
            Current.floats.Remove(key);
            Current.strings.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Current.floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Current.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteOtherTypes(key);
            Current.ints[key] = value;
            // The file is written on every set here; Unity keeps changes in memory until Save or
            // quit.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            DeleteOtherTypes(key);
            Current.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            DeleteOtherTypes(key);
            Current.strings[key] = value;
            Save();
        }

        /// <summary>A key holds one value of one type, as in Unity.</summary>
        private static void DeleteOtherTypes(string key)
        {
            Current.ints.Remove(key);
            Current.floats.Remove(key);
            Current.strings.Remove(key);
        }
    }
}
