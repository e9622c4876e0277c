/*
 * Each frame copies the icon of the local player's active weapon into an image; with no player or
 * weapon the last icon stays.
 */
using Core;
using Core.Weapon;
using MMO.Client.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MMO.Client.Unity.World.Rules;
using MMO.Common.World;

namespace UI
{
	public class LocalPLayerActiveSlotView : MonoBehaviour
	{
		public Image m_icon;

		void Update()
		{
			if (Game.Instance.Rules.LocalPlayer != null && Game.Instance.Rules.LocalPlayer.ActiveWeapon != null)
			{
				m_icon.sprite = Game.Instance.Rules.LocalPlayer.ActiveWeapon.m_icon;
			}
		}
	}

}
