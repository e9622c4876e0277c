/*
 * Stores the chosen control mode index in PlayerPrefs, moves the selector marker onto that mode's
 * button and notifies OnChangeControlsMode listeners. Start applies the saved choice, which
 * defaults to 0.
 */
using UnityEngine;
using MMO.Common;
using UnityEngine.UI;

namespace UI
{
    public class ControlSelector : MonoBehaviour
    {
        public Button[] m_arButtons;
        public Transform m_selector;

        public void OnSelect(int iId)
        {
            PlayerPrefs.SetInt(Core.GameSettings.PlayerPrefs_ControlId, iId);
            PlayerPrefs.Save();
            UpdateControls();
        }

        void Start()
        {
            UpdateControls();
        }

        void UpdateControls()
        {
            int iId = PlayerPrefs.GetInt(Core.GameSettings.PlayerPrefs_ControlId, 0);
            // The stored id indexes m_arButtons directly, so it must lie within the array's
            // bounds.
            m_selector.transform.position = m_arButtons[iId].transform.position;
            if (Core.Game.Instance.OnChangeControlsMode != null)
            {
                Core.Game.Instance.OnChangeControlsMode(iId);
            }
        }

        void Update()
        {
        }
    }
}
