/*
 * Picks among ad networks and shows one ad at a time, reached through the lazily created Instance
 * singleton. Init must run first: it reads the start delay, rebuilds the network list and
 * initializes each network, logging exceptions instead of passing them on. Show sorts the networks
 * by ascending priority and uses the first one that is both ready and accepts the show. On success
 * it reports the network name to AnalyticsManager, records the time and adjusts NoAdsCount.
 * ShowInStart wraps Show and adds a minimum gap after the last successful show.
 */
using UnityEngine;
using System.Collections.Generic;

using Utils.ADS;
using Utils.ADS.Networks;


namespace Utils
{
    public class AdsManager
    {
        public AdsManager() { NoAdsCount = 0; }

        static private AdsManager s_adsManager = null;
        List<Utils.ADS.IAdNetwork> m_networks = new List<Utils.ADS.IAdNetwork>();

        static public AdsManager Instance
        {
            get
            {
                if (s_adsManager == null)
                {
                    s_adsManager = new AdsManager();
                }
                return s_adsManager;
            }
        }

        public int NoAdsCount { get; set; }

        /// <summary>
        /// This starts far in the past so the first ShowInStart passes the delay check: with a
        /// delay of 360 and Time.time at 5, 5 - (-10000) = 10005, which exceeds 360.
        /// </summary>
        float m_oldShowTime = -10000;
        /// <summary>
        /// Seconds required between a successful show and the next ShowInStart; Init replaces it
        /// with the RemoteSettings value.
        /// </summary>
        int m_showStartedAdsDelay = 360;//6min
        public void Init()
        {
            Debug.Log("AdsManager - init");
            
            m_showStartedAdsDelay = RemoteSettings.GetInt("ADS_StartDelay", 360);


            // Clearing first stops repeated Init calls from adding duplicate networks.
            m_networks.Clear();
            m_networks.Add(new NetworkUnityAds());
            m_networks.Add(new NetworkAdmob());

            foreach (var network in m_networks)
            {
                try
                {
                    network.Init();
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e.ToString());
                }
            }
        }

        public bool IsReady()
        {
            // The sort is ascending, so the lowest priority number is checked first; with default
            // settings AdMob (1) comes before UnityAds (2).
            m_networks.Sort((IAdNetwork a, IAdNetwork b) => { return a.GetPriority().CompareTo(b.GetPriority()); });
            foreach (var network in m_networks)
            {
                if (network.IsReady(Utils.ADS.EPlaceType.VIDEO_ADS))
                {
                    return true;
                }
            }

            Debug.Log("AdsManager - ads not ready");
            return false;
        }

        public bool ShowInStart()
        {
            // Example: after a success at time 100 with a delay of 360, this returns false until
            // Time.time passes 460. Failed shows leave m_oldShowTime unchanged.
            if (Time.time - m_oldShowTime > m_showStartedAdsDelay)
            {
                return Show();
            }
            return false;
        }

        public bool Show()
        {
            // VIP users count as a success without any network being contacted, and NoAdsCount
            // stays unchanged.
            if (IAP.IsVipUser())
            {
                Debug.Log("AdsManager::Show - VIP user");
                return true;
            }

            bool sucess = false;

            m_networks.Sort((IAdNetwork a, IAdNetwork b) => { return a.GetPriority().CompareTo(b.GetPriority()); });

            //try to show
            foreach (var network in m_networks)
            {
                if (network.IsReady(Utils.ADS.EPlaceType.VIDEO_ADS) &&
                    network.Show(Utils.ADS.EPlaceType.VIDEO_ADS))
                {
                    Debug.Log("AdsManager::Show - success");
                    Analytics.AnalyticsManager.Instance.OnRequestShowAds(network.Name);
                    m_oldShowTime = Time.time;
                    sucess = true;
                    break;
                }
            }

            // NoAdsCount drops by one for each shown ad and rises by one for each failure, so it
            // can go negative.
            if (sucess)
            {
                NoAdsCount--;
            }
            else
            {
                Debug.Log("AdsManager::Show - failed");
                Analytics.AnalyticsManager.Instance.OnRequestShowAds("PELSARA Ad Network");
                NoAdsCount++;
            }
            return sucess;
        }
    }
}
