// Stands in for a scene saved in the Unity editor: fills a component's null serialized engine-typed fields.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public static class SceneHelper
    {
        const int MaxDepth = 4;

        /// <summary>New object (with a RectTransform) built inactive, the component added and filled, then activated.</summary>
        public static T Create<T>(string name, Transform parent = null) where T : Component
        {
            var go = NewObject(name, parent);
            var c = go.AddComponent<T>();
            Fill(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>Each null serialized field of an engine type gets: the component of this object or one above
        /// (not for Transform fields), else a new child carrying it (filled in turn); a blank asset; a child
        /// GameObject; a new UnityEvent. Arrays and lists get five elements. Fields named like "...Pref..."
        /// get prefabs (objects outside the scene).</summary>
        public static T Fill<T>(T c) where T : Component { Fill(c, 0); return c; }

        static void Fill(Component c, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Cloner.Fields(c.GetType()).Where(f => f.DeclaringType.Assembly != Cloner.Stubs))
            {
                var v = f.GetValue(c);
                if (v != null && !(v is Object o && o == null)) continue;
                var made = Make(f.FieldType, f.Name, c, depth);
                if (made != null) f.SetValue(c, made);
            }
        }

        static object Make(Type t, string name, Component owner, int depth, bool reuse = true)
        {
            bool prefab = name.IndexOf("pref", StringComparison.OrdinalIgnoreCase) >= 0;
            if (t.IsArray || Cloner.IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (!IsEngine(et)) return null;
                var list = t.IsArray ? Array.CreateInstance(et, 5) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < 5; i++)
                {
                    var x = Make(et, name + i, owner, depth, false);
                    if (t.IsArray) list[i] = x; else list.Add(x);
                }
                return list;
            }
            if (Cloner.IsEvent(t)) return Activator.CreateInstance(t);
            if (t == typeof(GameObject)) return Child(name, owner, prefab);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (reuse && !prefab && !typeof(Transform).IsAssignableFrom(t))
                    for (var p = owner.transform; p != null; p = p.parent)
                    {
                        var found = p.gameObject.GetComponents<Component>().FirstOrDefault(x => t.IsInstanceOfType(x) && x != owner);
                        if (found != null) return found;
                    }
                if (t.IsAbstract) return null;
                var go = Child(name, owner, prefab);
                bool active = go.m_active;
                go.SetActive(false);
                var c = go.AddComponent(t);
                Fill(c, depth + 1);
                go.SetActive(active);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            return null;
        }

        static bool IsEngine(Type t) => typeof(Object).IsAssignableFrom(t) || Cloner.IsEvent(t);

        static GameObject Child(string name, Component owner, bool prefab)
        {
            if (prefab) { var p = NewObject(name, null); p.m_prefab = true; p.m_active = true; return p; }
            var go = NewObject(name, owner.transform);
            go.SetActive(true);
            return go;
        }

        static GameObject NewObject(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.m_active = false;
            go.AddComponent<RectTransform>();
            if (parent != null) go.m_tr.SetParent(parent, false);
            return go;
        }
    }
}
