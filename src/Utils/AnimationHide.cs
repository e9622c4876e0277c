/*
 * Toggles m_content on and off over and over: the first toggle comes m_fTime seconds after Start,
 * then one every m_fTime seconds.
 */
using UnityEngine;

namespace Utils
{
    public class AnimationHide : MonoBehaviour
    {
        public float m_fTime; //in sec
        public Transform m_content;

        void Start()
        {
            InvokeRepeating("AnimateHide", m_fTime, m_fTime);
        }

        void AnimateHide()
        {
            m_content.gameObject.SetActive(!m_content.gameObject.activeInHierarchy);
        }
    }
}
