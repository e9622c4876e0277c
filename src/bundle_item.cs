/*
 * Shows one shop bundle with its name, image and a countdown to its end time, refreshed each
 * second. Clicking opens the character screen's bundle dialog for the same bundle, and a
 * successful purchase of this bundle, reported through the IAP completion event, hides the item.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;

public class bundle_item : MonoBehaviour
{
	public Text name;
	public Image image;
	public Text timer;

	private int m_id;
	private long m_ticks;

	private DateTime m_endtime;
	
	SelectCharacterScreen m_characterscreen;

	void Start()
	{
		// OnClick relies on this screen being found.
		m_characterscreen = FindObjectOfType<SelectCharacterScreen>();
	}

	public void OnDestroy() 
	{
		Utils.IAP.Instance.onOperationComplete -= OnCompeteBuy;
	}

	public void Init(int id, DateTime end)
	{
		Utils.IAP.Instance.onOperationComplete += OnCompeteBuy;
		// Bundles missing from the static data hide the item instead of showing it.
		if(!StaticDb.Instance.bundles.ContainsKey(id))
		{
			gameObject.SetActive(false);
			return;
		}

		m_id = id;
		m_endtime = end;

		image.sprite = LevelObjects.Factory.Instance.GetBundleSprite(id);
		name.text = StaticDb.Instance.bundles[id].name;

		// Days count into the hours, for example 1 day 2 hours shows "26h"; after the end time
		// it shows zero.
		TimeSpan tick = m_endtime > DateTime.Now ? m_endtime.Subtract(DateTime.Now) : TimeSpan.Zero;
		timer.text = ((int)tick.TotalHours).ToString("D2") + "h " + tick.Minutes.ToString("D2") + "m " + tick.Seconds.ToString("D2") + "s";
		gameObject.SetActive(true);

		// The countdown first refreshes after 0.1 seconds and then every second.
		InvokeRepeating("SecUpdate", 0.1f, 1f);
	}

	void SecUpdate()
	{
		TimeSpan tick = m_endtime > DateTime.Now ? m_endtime.Subtract(DateTime.Now) : TimeSpan.Zero;
		timer.text = ((int)tick.TotalHours).ToString("D2") + "h " + tick.Minutes.ToString("D2") + "m " + tick.Seconds.ToString("D2") + "s";
	}

	public void OnClick()
	{
		m_characterscreen.dlgBundle.Init(m_id, m_endtime);
	}

    private void OnCompeteBuy(IOperationHandler handler)
    {
        var opBuy = handler as Cl2Rc_TryBuyBundle.Handler;
        if (opBuy != null)
        {
            // Only a successful response for this bundle's id hides the item; other purchases are
            // ignored.
            if ((opBuy.Response.m_bSuccess) && (opBuy.Response.m_bundleID == m_id))
            {
                gameObject.SetActive(false);
            }
        }
    }
}
