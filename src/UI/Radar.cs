/*
 * Moves a map image so it tracks the local player, either as a rotating minimap or, with
 * m_bigMapMode, as a full map, and positions and sizes the safe and death zone circles. One
 * coroutine, started when the local player connects or when the object is enabled, waits for Rules
 * and then updates every 0.1 seconds. m_inited records whether it is running, and OnDisable clears
 * it because Unity stops coroutines when the object is deactivated.
 */
using UnityEngine;
using System.Collections;
using Core;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Common;
using UnityEngine.UI;
using Player = LevelObjects.Player;

namespace UI
{

public class Radar : MonoBehaviour {
	public Image m_view;
	public RectTransform m_safeZone;
	public RectTransform m_deathZone;

	public bool m_bigMapMode;

	bool m_inited = false;

	void Start () {
		Game.Instance.WaitPlayerConnected(OnLocalPlayerConnected);
	}

	private void OnLocalPlayerConnected(Item obj)
	{
		if(gameObject.activeInHierarchy)
		{
			m_inited = true;
			StartCoroutine(UpdateRadar());
		}
		else
		{
			// The object is inactive now, so OnEnable starts the loop later.
			m_inited = false;
		}
	}

	public void OnEnable()
	{ 
		if(m_bigMapMode || !m_inited)
			StartCoroutine(UpdateRadar());
	}

	public void OnDisable()
	{
		m_inited = false;
	}

	IEnumerator UpdateRadar()
	{
		yield return new WaitForSeconds(0.5f);

		while (true)
		{
			if (Game.Instance.Rules != null)
				break;
			yield return new WaitForSeconds(0.1f);
		}
		m_inited = true;
	
		// The zone and the player are looked up once for the whole loop.
		var gameZone = GameObject.FindObjectOfType<GameZone>();
		var pl = Game.Instance.Rules.LocalPlayer;
		while (true)
		{
			yield return new WaitForSeconds(0.1f);

			if (!m_bigMapMode)
			{
				m_view.transform.rotation = Quaternion.Euler(0, 0, pl.transform.rotation.eulerAngles.y);
				// World x and z map at 1.24 units each with a 100 offset on x; e.g. a player at x
				// 50, z 20 with yaw 0 gives map position (38, -24.8).
				m_view.transform.localPosition = Quaternion.Euler(0, 0, pl.transform.rotation.eulerAngles.y) *   new Vector3(-pl.transform.position.x * 1.24f + 100, -pl.transform.position.z * 1.24f, 0);
			}
			else
			{
				m_view.transform.rotation = Quaternion.Euler(0, 0, -pl.transform.rotation.eulerAngles.y - 180);
				m_view.transform.localPosition = new Vector3(pl.transform.position.x* 1.24f - 100, pl.transform.position.z * 1.24f, 0);
			}

			if (gameZone != null)
			{
				// The safe zone uses the target circle and the death zone the current one.
				m_safeZone.localPosition = new Vector3(gameZone.targetCenterX * 1.24f - 100, gameZone.targetCenterY * 1.24f, 0);
				// Sizes are diameters, so a radius of 10 gives 24.8 on each side.
				m_safeZone.sizeDelta = new Vector2(gameZone.targetRadius * 2 * 1.24f, gameZone.targetRadius * 2 * 1.24f);

				m_deathZone.localPosition = new Vector3(gameZone.centerX * 1.24f - 100, gameZone.centerY * 1.24f, 0);
				m_deathZone.sizeDelta = new Vector2(gameZone.radius * 2 * 1.24f, gameZone.radius * 2 * 1.24f);
			}
		}
		
		
	}

}

}
