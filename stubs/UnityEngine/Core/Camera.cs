// Stands in for UnityEngine.Camera: Camera.main and a plain perspective projection onto Screen.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled active camera tagged "MainCamera", else the first enabled active camera.</summary>
        public static Camera main
        {
            get
            {
                var all = Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.m_comps.OfType<Camera>()).Where(c => c.enabled).ToList();
                // With no enabled camera tagged "MainCamera" this falls back to the first enabled
                // camera, where Unity returns null.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var r = transform.rotation;
            var local = new Quaternion(-r.x, -r.y, -r.z, r.w) * (world - transform.position);
            float f = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0), aspect = (float)Screen.width / Screen.height;
            float z = local.z == 0 ? 1e-6f : local.z;
            return ViewportToScreenPoint(new Vector3((local.x * f / aspect / z + 1) / 2, (local.y * f / z + 1) / 2, local.z));
        }
    }
}
