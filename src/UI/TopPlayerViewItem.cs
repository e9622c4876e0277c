using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// One leaderboard row of TopPlayerView.
    /// </summary>
    public class TopPlayerViewItem : MonoBehaviour
    {
        public Text m_name;
        public Text m_position;
        public Text m_xp;
    }
}
