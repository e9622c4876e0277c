/*
 * Shows this panel only while the current control mode equals m_iId: read from PlayerPrefs at
 * Start, then updated from OnChangeControlsMode.
 */
using UnityEngine;
using MMO.Common;

namespace UI
{
    public class ControlsPanel : MonoBehaviour
    {
        public int m_iId = 0;

        void Start()
        {
            int iId = PlayerPrefs.GetInt(Core.GameSettings.PlayerPrefs_ControlId, 0);
            gameObject.SetActive(m_iId == iId);
            // Subscribed even after hiding itself, so an inactive panel still reacts to later mode
            // changes.
            Core.Game.Instance.OnChangeControlsMode += OnChangeControlsMode;
        }

        void OnDestroy ()
        {
            Core.Game.Instance.OnChangeControlsMode -= OnChangeControlsMode;
        }

        void OnChangeControlsMode(int iId)
        {
            gameObject.SetActive(m_iId == iId);
        }
    }
}
