// Stands in for Unity's colliders and trigger physics: a collider's position entering or leaving a trigger box.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Tests only whether another collider's transform position lies inside a trigger BoxCollider,
    /// ignoring that collider's own shape and requiring no Rigidbody, unlike Unity. Only enter and
    /// exit messages are sent, with no OnTriggerStay.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal bool Live => enabled && !m_destroyed && m_go.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = new Vector3(0, 0, 0);
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal bool Contains(Vector3 p)
        {
            var t = transform;
            var r = t.rotation;
            var s = t.lossyScale;
            var local = new Quaternion(-r.x, -r.y, -r.z, r.w) * (p - t.TransformPoint(center));
            return System.Math.Abs(local.x) <= System.Math.Abs(size.x * s.x) / 2 && System.Math.Abs(local.y) <= System.Math.Abs(size.y * s.y) / 2
                && System.Math.Abs(local.z) <= System.Math.Abs(size.z * s.z) / 2;
        }
    }

    static class Physics
    {
        static readonly HashSet<(BoxCollider, Collider)> s_inside = new HashSet<(BoxCollider, Collider)>();

        // Each fixed step: OnTriggerEnter/Exit on both sides' behaviours, as Unity sends them.
        internal static void Step()
        {
            var all = Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.m_comps.OfType<Collider>()).Where(c => c.Live).ToList();
            s_inside.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live);
            foreach (var box in all.OfType<BoxCollider>().Where(b => b.isTrigger))
                foreach (var other in all.Where(o => o.m_go != box.m_go))
                {
                    bool now = box.Contains(other.transform.position), was = s_inside.Contains((box, other));
                    if (now == was) continue;
                    if (now) s_inside.Add((box, other)); else s_inside.Remove((box, other));
                    var msg = now ? "OnTriggerEnter" : "OnTriggerExit";
                    box.SendMessage(msg, other);
                    if (!other.isTrigger || !(other is BoxCollider)) other.SendMessage(msg, box);
                }
        }

        internal static void Clear() => s_inside.Clear();
    }
}
