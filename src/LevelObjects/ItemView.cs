using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// The view of a unit in the level, with its mark on the enemy radar.
    /// </summary>
    public class ItemView : MonoBehaviour
    {
        public GameObject m_radarMark;

        public void HideFromRadar(bool bHide)
        {
            m_radarMark.SetActive(!bHide);
        }
    }
}
