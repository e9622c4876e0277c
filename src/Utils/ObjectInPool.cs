using UnityEngine;

namespace Utils
{
    /// <summary>
    /// An instance that an ObjectsPool lends out. SetNoUse gives it back after a delay: it is
    /// hidden, and the next request for its prefab takes it again instead of making a new one.
    /// </summary>
    public class ObjectInPool : MonoBehaviour
    {
        /// <summary>
        /// The least time a spawned effect stays in use, in seconds.
        /// </summary>
        public float m_fAvtoDeleteTime;

        internal bool m_bInUse;

        public void SetNoUse(float fTime)
        {
            Invoke("ReturnToPool", fTime);
        }

        void ReturnToPool()
        {
            m_bInUse = false;
            gameObject.SetActive(false);
        }
    }
}
