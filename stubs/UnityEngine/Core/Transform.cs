// Stands in for UnityEngine.Transform and RectTransform: the hierarchy and positions composed through parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores local position, rotation and scale, and derives world values by walking up the
    /// parents. lossyScale multiplies the scales per axis and ignores rotation, so under a rotated
    /// parent with uneven scale the world values lose the skew that Unity's matrices keep.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_pos = new Vector3(0, 0, 0), m_scale = new Vector3(1, 1, 1);
        Quaternion m_rot = Quaternion.identity;

        internal Transform() { }

        // Replaces t in the hierarchy (a RectTransform added to an object takes its Transform's place).
        internal void TakeOver(Transform t)
        {
            m_pos = t.m_pos; m_rot = t.m_rot; m_scale = t.m_scale; m_parent = t.m_parent;
            m_children.AddRange(t.m_children);
            foreach (var c in m_children) c.m_parent = this;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(t)] = this;
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        static Quaternion Inv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 localPosition { get => m_pos; set => m_pos = value; }
        public Quaternion localRotation { get => m_rot; set => m_rot = value; }
        public Vector3 localScale { get => m_scale; set => m_scale = value; }

        public Vector3 position
        {
            get => m_parent == null ? m_pos : m_parent.position + m_parent.rotation * Mul(m_parent.lossyScale, m_pos);
            set => m_pos = m_parent == null ? value : Div(Inv(m_parent.rotation) * (value - m_parent.position), m_parent.lossyScale);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_rot : m_parent.rotation * m_rot;
            set => m_rot = m_parent == null ? value : Inv(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_scale : Mul(m_parent.lossyScale, m_scale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Mul(lossyScale, p);

        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; m_scale = p == null ? scale : Div(scale, p.lossyScale); }
            if (was != go.activeInHierarchy) { if (was) Engine.DeactivateTree(go); else Engine.ActivateTree(go); }
        }

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(m_children).GetEnumerator();

        /// <summary>Finds a descendant by a path of names ("A/B"), inactive ones too.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.m_children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Here a root transform stays where it is, while Unity reorders it among the scene's root
        /// objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }
    }

    public sealed class RectTransform : Transform
    {
        RectTransform() { }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
