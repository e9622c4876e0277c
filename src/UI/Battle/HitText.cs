/*
 * Places a floating damage text at a world point with a random offset, and re-projects that point
 * through the local player's camera every frame so the text stays over the hit spot as the camera
 * moves.
 */
using UnityEngine;
using Core;

namespace UI.Battle
{
public class HitText : MonoBehaviour
{
	public Utils.UiAnim.TextEffectsPlayer m_damage;
		
	Vector3 m_pos;
	Vector3 m_shiftPos;
	public float m_randomShiftPos = 0.05f;
	
	public void SetText(Vector3 pos, string text)
	{
		m_pos = pos;
		
		m_damage.ChangeText(text);
		
		// The offset fraction becomes pixels, e.g. 0.05 on a 1920-wide screen gives up to 96
		// pixels per axis.
		m_randomShiftPos *= Screen.width;
		m_shiftPos = m_randomShiftPos * new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f)); 
		
		var screenPos = Game.Instance.Rules.LocalPlayer.Camera3d.Camera.WorldToScreenPoint(m_pos);
		
		transform.position = screenPos + m_shiftPos;
	}
	
	void Update()
	{
		var screenPos = Game.Instance.Rules.LocalPlayer.Camera3d.Camera.WorldToScreenPoint(m_pos);
		
		transform.position = screenPos + m_shiftPos;
		
	}
}

}
