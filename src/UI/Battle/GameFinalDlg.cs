/*
 * Fills the end-of-battle results panel from a PlayerGameResult, reports the outcome to analytics,
 * and handles the share and exit buttons. Init is called with the result and writes every label at
 * once. OnPressShare runs a coroutine that captures the screen, waits, then hands the image file
 * to the native share sheet, with m_shareActive blocking a second share until it finishes.
 * OnPressExit leaves the battle for the hangar scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Reseption;
using UnityEngine;
using UnityEngine.UI;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Common.World;
using MMO.Common.World.Rules;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.World;
using MMO.Client.Unity.World.Rules;
using Utils.Analytics;
using Core;
using Core.Weapon;

namespace UI.Battle
{
public class GameFinalDlg : MonoBehaviour {

	public Text m_playerName;
	public Text m_message;
	public Text m_rank;
	public Text m_rankBig;
	public Text m_kills;
	public Text m_addGolds;
	public Text m_addMoney;
	public Text m_addXp;

	public void Init( PlayerGameResult obj )
	{
		m_playerName.text = RcClient.Instance.Rc.UserName;
		m_rank.text = "#"+obj.m_place;
		m_rankBig.text = "#"+obj.m_place;
		m_kills.text = obj.m_kills.ToString();
		m_addGolds.text = obj.m_addGolds.ToString();
		m_addMoney.text = obj.m_addMoney.ToString();
		m_addXp.text = obj.m_addXp.ToString();
		m_message.text = "BETTER LUCK NEXT TIME!";

		// Only first place gets the win message; every other place keeps the default set just
		// above.
		if (obj.m_place == 1)
			m_message.text = "Victory Royale!";

		// The rank is sent as a string while the other values stay numeric.
		AnalyticsManager.Instance.OnBattleEnd(new Dictionary<string, object>() {
			{"xp", obj.m_addXp},
			{"golds", obj.m_addGolds},
			{"money", obj.m_addMoney},
			{"kills", obj.m_kills},
			{"rank", obj.m_place.ToString()},
		});

		// Places 1 to 5 all count as a win for the extra analytics event, e.g. place 4 fires it
		// and place 6 does not.
		if (obj.m_place <= 5)
		{
			AnalyticsManager.Instance.OnBattleWinEnd();
		}
	}


	void Start () {
	}

	private bool m_shareActive = false;
	
	public void OnPressShare()
	{
		if (m_shareActive)
			return;
		// Set before the coroutine starts, so repeated presses during the one-second wait are
		// ignored until it clears the flag at its end.
		m_shareActive = true;
		StartCoroutine(PostScreenshot());

	}

	IEnumerator PostScreenshot()
	{
		// The capture is written under the shared path's own file name, so both name one file.
		var fileName = Application.persistentDataPath + "/URB" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
		ScreenCapture.CaptureScreenshot(System.IO.Path.GetFileName(fileName));
		
		// wait for graphics to render
		yield return new WaitForSeconds(1f);

		NativeShare.Share("Unknown Royal Battle https://play.google.com/store/apps/details?id=com.example.battlegame",
			fileName, null, string.Empty, "image/png", false, "Select sharing app");

		m_shareActive = false;
	}

	public void OnPressExit()
	{
		// Loads the hangar scene, shows an ad, then tells Game the match is over.
		Application.LoadLevel("MechAngar");
		Utils.AdsManager.Instance.Show();
		Core.Game.Instance.EndGame();
	}
}

}
