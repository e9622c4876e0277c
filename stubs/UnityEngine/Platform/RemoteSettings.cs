// Stands in for UnityEngine.RemoteSettings (remote config: values from a JSON file the host names, or set by tests).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values come from a local JSON file or from Set, with no server fetch as in Unity, and an
    /// engine reset empties them.
    /// </summary>
    public static class RemoteSettings
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        static RemoteSettings() { Engine.Resetting += s_values.Clear; }

        public static void Load(string path)
        {
            foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
            {
                var v = p.Value;
                s_values[p.Name] = v.ValueKind == JsonValueKind.Number ? v.GetDouble()
                    : v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False ? v.GetBoolean()
                    : (object)v.ToString();
            }
        }

        public static void Set(string key, object value) { s_values[key] = value; }

        static T Get<T>(string key, T def) =>
            s_values.TryGetValue(key, out var v) ? (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture) : def;

        public static int GetInt(string key, int def = 0) => Get(key, def);
        public static bool GetBool(string key, bool def = false) => Get(key, def);
        public static string GetString(string key, string def = "") => Get(key, def);
    }
}
