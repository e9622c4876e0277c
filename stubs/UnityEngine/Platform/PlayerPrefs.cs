// Stands in for UnityEngine.PlayerPrefs (key/value store kept in prefs.json under Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Holds int and float prefs in memory, reads prefs.json on first use and writes it only in
    /// Save. There are no string prefs as in Unity, and an engine reset clears the prefs and
    /// deletes the file.
    /// </summary>
    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        static Data s_data;

        static PlayerPrefs() { Engine.Resetting += DeleteAll; }

        // Subscribes at load, so a reset also clears a file left by an earlier run.
#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Init() { RuntimeHelpers.RunClassConstructor(typeof(PlayerPrefs).TypeHandle); }

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Data D
        {
            get
            {
                if (s_data == null)
                    s_data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) : new Data();
                return s_data;
            }
        }

        static T Get<T>(Dictionary<string, T> d, string key, T def) => d.TryGetValue(key, out var v) ? v : def;
        static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; }

        public static int GetInt(string key, int def = 0) => Get(D.Ints, key, def);
        public static float GetFloat(string key, float def = 0f) => Get(D.Floats, key, def);
        public static void SetInt(string key, int value) => Set(D.Ints, key, value);
        public static void SetFloat(string key, float value) => Set(D.Floats, key, value);
        public static void DeleteKey(string key) { D.Ints.Remove(key); D.Floats.Remove(key); }

        public static void DeleteAll()
        {
            s_data = new Data();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
        }
    }
}
