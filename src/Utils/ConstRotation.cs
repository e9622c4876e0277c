/*
 * Spins the object at constant Euler rates, in degrees per second, starting from its initial local
 * rotation and recomputing it every 0.02 seconds.
 */
using UnityEngine;

namespace Utils
{
    public class ConstRotation : MonoBehaviour
    {
        public float xangle;
        public float yangle;
        public float zangle;
        Vector3 vEl;
        Vector3 vAngl;
        float fOldTime;
        Renderer renderer;
        void Start()
        {
            renderer = GetComponent<Renderer>();
            fOldTime = Time.time;
            vEl = transform.localRotation.eulerAngles;
            vAngl = new Vector3(xangle, yangle, zangle);
            InvokeRepeating("UpdateRotation", 0.02f, 0.02f);
        }

        void UpdateRotation()
        {
            // A missing Renderer means the object always updates.
            if (renderer != null && !renderer.isVisible)
            {
                return;
            }

            // The rotation is computed from total elapsed time, so skipped updates cause no drift;
            // for example, yangle 90 after 2 seconds adds 180 degrees.
            transform.localRotation = Quaternion.Euler(vEl + vAngl * (Time.time - fOldTime));
        }
    }
}
