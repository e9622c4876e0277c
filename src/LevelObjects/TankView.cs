using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// The look of a tank: body, animator, particles and the hat it wears.
    /// </summary>
    public class TankView : MonoBehaviour
    {
        public Renderer m_bodyRenderer;
        public Animator m_animator;

        private HatView m_hat;

        /// <summary>
        /// Wears the hat of that custom item id from the Factory's hats; an id without a hat there
        /// (-1 for none) takes the hat off.
        /// </summary>
        public void SetHat(int iId)
        {
            if (m_hat != null)
            {
                Destroy(m_hat.gameObject);
                m_hat = null;
            }

            HatView[] hats = Factory.Instance.m_hats;
            if (iId >= 0 && iId < hats.Length && hats[iId] != null)
            {
                m_hat = Instantiate(hats[iId], transform);
            }
        }

        public void EnableParticles(bool bEnable)
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (bEnable) ps.Play();
                else ps.Stop();
            }
        }
    }
}
