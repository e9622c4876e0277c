/*
 * Each frame shows the active weapon's targeting progress as an image fill, leaving it unchanged
 * when there is no targeting module.
 */
using UnityEngine;
using Core;
using Core.Weapon;
using UnityEngine.UI;

namespace UI
{
public class SniperAutoAttackIndicator : MonoBehaviour
{
	public Image m_progress;
	
	void Update()
	{
		var targetInfo = Game.Instance.Rules.LocalPlayer.ActiveWeapon.TargeringModule;
		
		if (targetInfo != null)
			m_progress.fillAmount = targetInfo.GetProgress();
	}
}

}
