// Stands in for UnityEngine.GameObject: components, activation, layer, tag, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the Transform first in the component list and every other component in the order
    /// added. Child lookups walk the children depth first, and Awake/OnEnable or OnDisable run only
    /// when activeInHierarchy actually changes. Unlike Unity, layer takes any int and tag any
    /// string, and SendMessage to a name that no behaviour implements does nothing instead of
    /// logging an error.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_comps = new List<Component>();
        internal Transform m_tr;
        internal bool m_active = true, m_keep, m_prefab;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.s_objects.Add(this);
        }

        public Transform transform => m_tr;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => m_active;
        /// <summary>False for a prefab (an object outside the scene), as in Unity.</summary>
        public bool activeInHierarchy => m_active && !m_destroyed && (m_tr.m_parent == null ? !m_prefab : m_tr.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy) { if (value) Engine.ActivateTree(this); else Engine.DeactivateTree(this); }
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            if (c is Transform t)
            {
                if (m_tr != null) t.TakeOver(m_tr);
                m_comps.Remove(m_tr);
                m_comps.Insert(0, t);
                m_tr = t;
            }
            else m_comps.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_tr;
            if (type == typeof(RectTransform) && m_tr is RectTransform) return m_tr;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_comps.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => m_comps.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => m_comps.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (!inactive && !g.activeInHierarchy) return;
            list.AddRange(g.m_comps.OfType<T>());
            foreach (var ch in g.m_tr.m_children.ToList()) Collect(ch.gameObject, inactive, list);
        }

        /// <summary>Calls the named method, public or private, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in m_comps.OfType<MonoBehaviour>().ToList()) Engine.Send(b, methodName, value);
        }
    }
}
