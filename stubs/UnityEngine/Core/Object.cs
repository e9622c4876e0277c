// Stands in for UnityEngine.Object: names, ids, Instantiate, Destroy and Unity's "fake null".
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Gives every object a running id for hashing, and makes a destroyed object equal to null and
    /// convert to false, as Unity does. DontDestroyOnLoad on a child object keeps its whole root
    /// here, where Unity warns that it works only for root objects.
    /// </summary>
    public enum HideFlags { DontSave = 52 }

    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get => m_name; set => m_name = value; }
        public HideFlags hideFlags { get; set; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object compares equal to null and converts to false, as in Unity.
        static bool IsNull(Object o) => (object)o == null || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => m_id;

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        /// <summary>Destroyed at the end of the frame (or once t seconds have passed).</summary>
        public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.Kill(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) =>
            Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.m_comps).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
    }
}
