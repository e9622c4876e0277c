// Stands in for UnityEngine.Resources and TextAsset: assets read from Resources/<name>.json beside the program.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Reads assets from JSON files in a Resources folder beside the program rather than from built
    /// assets, and builds a fresh object on every Load, where Unity hands back the same loaded
    /// asset. A file whose root is not an object with a "$type" key comes back as a TextAsset of
    /// its raw text. Otherwise Read walks the JSON by each field's type, and a "$type" name can
    /// override that type. Values of GameObject or component type become new GameObjects: the top
    /// one is marked as a prefab, nested ones are parented beneath it, and each is then passed to
    /// SceneHelper.Fill.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        // Loaded assets die with Engine.Reset like every object, so a cached one reads as null then.
        static readonly System.Collections.Generic.List<Object> s_loaded = new System.Collections.Generic.List<Object>();
        static Resources() { Engine.Resetting += () => { foreach (var o in s_loaded) o.m_destroyed = true; s_loaded.Clear(); }; }

        /// <summary>A TextAsset, or, for a JSON object with a "$type" key, that ScriptableObject with its fields set.
        /// A component given as an object is a prefab carrying it ("$type" may name a subclass or another component,
        /// "$add" lists more components); components nested in it become its children, as inside a Unity prefab.</summary>
        public static Object Load(string path, Type type)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var text = File.ReadAllText(file);
            var name = Path.GetFileName(path);
            using (var doc = JsonDocument.Parse(text))
            {
                var root = doc.RootElement;
                if (type == typeof(TextAsset) || root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("$type", out _))
                    return new TextAsset(text) { name = name };
                var asset = (Object)Read(root, typeof(ScriptableObject), name, null);
                s_loaded.Add(asset);
                Engine.Send(asset, "Awake");
                Engine.Send(asset, "OnEnable");
                return asset;
            }
        }

        internal static Type FindType(string fullName) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);

        // One JSON value as the given field type.
        static object Read(JsonElement e, Type t, string name, Transform parent)
        {
            var ft = t;
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out var tn)) t = FindType(tn.GetString()) ?? t;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray || Cloner.IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select((x, i) => Read(x, et, name + i, parent)).ToList();
                var list = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++) { if (t.IsArray) list[i] = items[i]; else list.Add(items[i]); }
                return list;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(Name(e, name)) { m_prefab = parent == null };   // a prefab: outside the scene
                if (parent != null) go.m_tr.SetParent(parent, false);
                if (t == typeof(GameObject)) return go;
                var c = go.AddComponent(t);
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$add", out var add))
                    foreach (var a in add.EnumerateArray()) go.AddComponent(FindType(a.GetString()));
                if (e.ValueKind == JsonValueKind.Object) Set(c, e, go.m_tr);
                SceneHelper.Fill(c);
                return ft.IsInstanceOfType(c) ? c : go.GetComponent(ft);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = Name(e, name);
                if (e.ValueKind == JsonValueKind.Object) Set(o, e, parent);
                return o;
            }
            var v = Activator.CreateInstance(t, true);
            Set(v, e, parent);
            return v;
        }

        static string Name(JsonElement e, string name) =>
            e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Object && e.TryGetProperty("name", out var n) ? n.GetString() : name;

        static void Set(object target, JsonElement e, Transform parent)
        {
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name == "$type" || p.Name == "$add") continue;
                if (p.Name == "name" && target is Object o) { o.name = p.Value.GetString(); continue; }
                var f = Cloner.Fields(target.GetType()).FirstOrDefault(x => x.Name == p.Name);
                if (f == null) { Debug.LogWarning("Resources: no field " + p.Name + " in " + target.GetType().Name); continue; }
                f.SetValue(target, Read(p.Value, f.FieldType, p.Name, parent));
            }
        }
    }
}
