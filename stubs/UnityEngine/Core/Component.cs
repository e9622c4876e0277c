// Stands in for UnityEngine.Component and Behaviour (the parts every component shares).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Passes names, tags and component lookups through to the owning GameObject in m_go; tags are
    /// compared as plain strings with no check that the tag is defined, unlike Unity.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_tr;
        public override string name { get => m_go.name; set => m_go.name = value; }
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public bool CompareTag(string t) => m_go.tag == t;

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => m_go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        /// <summary>Turning it on or off runs OnEnable/OnDisable while the object is active.</summary>
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_go == null || !m_go.activeInHierarchy) return;
                if (value) Engine.Wake(this); else Engine.Sleep(this);
            }
        }
    }
}
