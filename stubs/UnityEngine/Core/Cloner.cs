// Stands in for Unity's serializer as Instantiate uses it: clones object trees and remaps inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static readonly Assembly Stubs = typeof(Object).Assembly;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Fields Unity would serialize: game classes' public or [SerializeField] ones; an engine
        /// stand-in's own fields all count (they hold what Unity keeps natively).</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (t.Assembly == Stubs ? !f.IsInitOnly : IsSerialized(f)) yield return f;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.GetCustomAttributes().Any(a => a.GetType().Name.StartsWith("SerializeField")))
            && IsSerializable(f.FieldType);

        internal static bool IsSerializable(Type t)
        {
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == Stubs) return true;
            return t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static bool IsEvent(Type t)
        {
            for (var b = t; b != null && !t.IsAbstract; b = b.BaseType) if (b.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = Build(srcGo, map);
            root.m_prefab = true;   // keeps the clone silent until it is whole
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.Where(p => !(p.Key is GameObject) && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            if (parent != null) root.m_tr.SetParent(parent, worldStays);
            if (pos.HasValue) { root.m_tr.position = pos.Value; root.m_tr.rotation = rot.Value; }
            root.m_prefab = false;
            if (root.activeInHierarchy) Engine.ActivateTree(root);
            return map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, m_active = src.m_active };
            map[src] = go;
            foreach (var c in src.m_comps)
            {
                var copy = c is Transform && !(c is RectTransform) ? go.m_tr : (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy != go.m_tr) go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                map[c] = copy;
            }
            var t = go.m_tr;
            t.localPosition = src.m_tr.localPosition; t.localRotation = src.m_tr.localRotation; t.localScale = src.m_tr.localScale;
            if (src.m_tr is RectTransform rs) ((RectTransform)t).sizeDelta = rs.sizeDelta;
            foreach (var ch in src.m_tr.m_children) Build(ch.gameObject, map).m_tr.SetParent(t, false);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, 0));
        }

        static object Copy(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            // Values nested more than 8 levels below the field come back null, while Unity's
            // serializer goes down to its depth limit of 10.
            if (v == null || depth > 8) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return arr;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) list.Add(Copy(x, t.GetGenericArguments()[0], map, depth + 1));
                return list;
            }
            // Every event field gets a new empty event, so listeners set in the Inspector are lost
            // too; Unity's Instantiate keeps those persistent listeners and drops only the ones
            // added at runtime.
            if (IsEvent(t)) return Activator.CreateInstance(t);    // runtime listeners are not serialized
            // A class from this stub assembly that is not a Unity object is shared with the
            // original, while Unity's serializer would give the clone its own copy.
            if (t.Assembly == Stubs || !IsSerializable(t)) return v;
            var copy = Activator.CreateInstance(t, true);
            foreach (var f in Fields(t)) f.SetValue(copy, Copy(f.GetValue(v), f.FieldType, map, depth + 1));
            return copy;
        }
    }
}
