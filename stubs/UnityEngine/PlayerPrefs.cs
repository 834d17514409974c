// Stand-in for Unity's PlayerPrefs (UnityEngine): ints, floats and strings by key, kept in
// PlayerPrefs.json in the data folder and written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storeFile;
        static System.DateTime storeTime;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // Read again when the data folder changed (tests switch it) or another process wrote the file.
        static Store Data
        {
            get
            {
                if (storeFile != FilePath || File.GetLastWriteTimeUtc(FilePath) != storeTime)
                {
                    storeFile = FilePath;
                    storeTime = File.GetLastWriteTimeUtc(storeFile);
                    store = File.Exists(storeFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storeFile)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
        }

        public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); store.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); store.strings[key] = value; Save(); }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
            storeFile = FilePath;
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(storeFile ?? FilePath, JsonSerializer.Serialize(Data));
            storeTime = File.GetLastWriteTimeUtc(storeFile);
        }
    }
}
