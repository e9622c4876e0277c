/*
 * Holds the four text fields that TopClansView fills for one ranked clan row.
 */
using UnityEngine;
using UnityEngine.UI;
using MMO.Common;

namespace UI.Clan
{
    public class TopClansViewItem : MonoBehaviour
    {        
        public Text m_name;
        public Text m_mambers;
        public Text m_respect;
        public Text m_position;
    }
}
