/*
 * Drives one HUD weapon slot bound to a slot type: each frame it finds the local player's first
 * weapon in that slot and updates its icon, ammo label, cooldown fill and dimming. The button
 * handlers use the same lookup: OnActivate fires items and grenades at once or makes other weapons
 * active, and DropWeapon asks the server to drop the weapon. Ammo text is cached in two counters
 * and rewritten only when they change, and the tracked instance id tells when a different weapon
 * fills the slot.
 */
using System;
using Core;
using Core.Weapon;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MMO.Client.Unity.World.Rules;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Common.World;
using MMO.Common.World.Rules;
using Utils;

namespace UI
{
	public class LocalPlayerWeaponSlot : MonoBehaviour
	{
		public Text m_bulletsCount;
		public Image m_icon;
		public Image m_cooldown;
		public ESlotType m_type;
		public CanvasGroup m_canvasGroup;
		
		public EWeaponSlotType m_weaponSlotType;
		
		// Иконка выкинуть оружие
		public Button m_dropWeapon;

		public void OnActivate()
		{
			foreach (var cur in Game.Instance.Rules.LocalPlayer.Weapons)
			{
				if (cur != null && cur.Slot != null && cur.Slot.Type == m_type)
				{
					// Items and grenades are used with a single shot instead of becoming the
					// active weapon.
					if (cur.Slot.Type == ESlotType.ITEM)
					{
						cur.OneShoot();
					}
					else if (cur.Slot.Type == ESlotType.GRENADE)
					{
						cur.OneShoot();
					}
					else
					{
						Game.Instance.Rules.LocalPlayer.SetActiveWeapon(cur);
					}
						
					
					// Only the first matching weapon is used.
					break;
				}
			}
		}

		public void DropWeapon()
		{
			// Получаем оружие из слота
			WeaponController weapon = null;
			foreach (var cur in Game.Instance.Rules.LocalPlayer.Weapons)
			{
				if (cur != null && cur.Slot != null && cur.Slot.Type == m_type)
				{
					weapon = cur;
					break;
				}
			}

			if (weapon != null)
			{
				// Выбрасываем оружие
				Cl2Sv_DropWeapon.SendRequest(Game.Instance.NetGame, weapon.Id, (int)m_type, null);
			}
		}

		int m_oldBulletsCount = 0;
		int m_oldStorageBulletsCount = 0;
		
		void UpdateBulletsLable(WeaponController controller)
		{
			// The label is rebuilt only when the loaded or stored count differs from the cached
			// pair.
			if (controller.BaseWeapon.CurrBulletsCount != m_oldBulletsCount ||
				controller.BaseWeapon.StorageBulletsCount != m_oldStorageBulletsCount)
			{
				m_oldBulletsCount = controller.BaseWeapon.CurrBulletsCount;
				m_oldStorageBulletsCount = controller.BaseWeapon.StorageBulletsCount;

				// A negative loaded count blanks the label.
				if (m_oldBulletsCount < 0)
				{
					m_bulletsCount.text = string.Empty;
				}
				else if (StaticDb.Instance.weapon[controller.BaseWeapon.Id].bullets_count == 1)
				{
					// Weapons whose static data has bullets_count 1 show one total, e.g. 1 loaded
					// and 4 stored gives "5"; others show loaded/stored such as "30/90".
					m_bulletsCount.text = (m_oldBulletsCount + m_oldStorageBulletsCount).ToString();
				}
				else
				{
					m_bulletsCount.text = m_oldBulletsCount + "/" + m_oldStorageBulletsCount;
				}
			}
		}

		private bool m_isEnable = true;
		int m_currInstanceId = -1;

		void Update()
		{
			var player = Game.Instance.Rules.LocalPlayer;
			if (player != null)
			{
				WeaponController currect = null;
				foreach (var cur in player.Weapons)
				{
					if (cur != null && cur.Slot != null && cur.Slot.Type == m_type)
					{
						currect = cur;
						break;
					}
				}

				// An empty or missing slot is dimmed, made non-interactive and its drop button
				// hidden; a weapon with 0 loaded and 0 stored counts as empty. The instance is
				// forgotten, so the same weapon is shown again once it gets ammo.
				if (currect == null || currect.BaseWeapon.CurrBulletsCount + currect.BaseWeapon.StorageBulletsCount == 0)
				{
					m_currInstanceId = -1;
					m_canvasGroup.alpha = 0.5f;
					m_canvasGroup.interactable = false;
					m_icon.color = Color.black;
					m_bulletsCount.text = string.Empty;
					
					if (m_dropWeapon != null)
						m_dropWeapon.gameObject.SetActive(false);
				}
				else
				{
					if (m_currInstanceId != currect.InstanceId)
					{
						// These cached values make the next UpdateBulletsLable call see a change
						// and redraw the label for the new weapon.
						m_oldBulletsCount = -999;
						m_oldStorageBulletsCount = -999;

						m_icon.sprite = currect.m_icon;
						m_icon.color = Color.white;
						// A rocket launcher is shown but its slot button does not respond.
						m_canvasGroup.interactable = currect.WeaponType != EWeaponType.RocketLauncher;
						m_canvasGroup.alpha = 1f;

						if (m_dropWeapon != null)
							m_dropWeapon.gameObject.SetActive(true);
					}
					m_currInstanceId = currect.InstanceId;

					// The alpha set above is replaced each frame by whether the weapon can fire.
					if (!currect.IsCanFire())
						m_canvasGroup.alpha = 0.5f;
					else
						m_canvasGroup.alpha = 1f;

					UpdateBulletsLable(currect);

					// Cooldowns of 0.5 seconds or less show no fill; longer ones drain from full
					// as CooldownProgress rises.
					if (currect.BaseWeapon.Cooldown > 0.5f)
						m_cooldown.fillAmount = 1 - currect.BaseWeapon.CooldownProgress;
					else
						m_cooldown.fillAmount = 0;

					// While reloading, reload progress replaces the cooldown fill.
					if (currect.BaseWeapon.State == EWeaponState.Reloading)
					{
						m_cooldown.fillAmount = 1 - currect.BaseWeapon.ReloadProgress;
					}

					// The slot's enable flag is pushed to the weapon every frame.
					currect.IsEnable = m_isEnable;

					if (!m_isEnable)
					{
						m_canvasGroup.alpha = 0.5f;
					}
				}
			}
		}
	}
} // UI
