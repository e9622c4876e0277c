/*
 * Shows one player's row in the team list with localized name, kills, deaths, gold and XP from a
 * PlayerInfo, and shows the highlight marker only when bSelected is true.
 */
using Core;
using MMO.Client.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using MMO.Client.Unity.World.Rules;

namespace UI.Battle {
	public class TeamListElement : MonoBehaviour
	{
		public Text m_name;

		public Text m_kills;

		public Text m_death;

		public Text m_golds;

		public Text m_xp;
		
		public Transform m_selected;


		public void Init(PlayerInfo info, bool bSelected)
		{
			m_name.text = Game.Instance.LocalizeString(info.Name);
			m_kills.text = info.Kills.ToString();
			m_death.text = info.Deads.ToString();
			m_golds.text = info.Golds.ToString();
			m_xp.text = info.Xp.ToString();
			
			m_selected.gameObject.SetActive(bSelected);
		}
	}
}
