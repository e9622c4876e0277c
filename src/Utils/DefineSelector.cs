/*
 * Deactivates its GameObject on every enable when m_activeInAndroid is false, whatever the
 * platform.
 */
using UnityEngine;

namespace Utils
{
    public class DefineSelector : MonoBehaviour
    {
        public bool m_activeInAndroid;
        public bool m_activeInIOS;

        void OnEnable()
        {
            if (!m_activeInAndroid)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
