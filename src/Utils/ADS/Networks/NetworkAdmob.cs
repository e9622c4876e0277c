/*
 * Wraps an AdMob interstitial in the IAdNetwork interface that AdsManager uses. Init starts the
 * SDK and begins loading one interstitial into m_interstitial. IsReady reports whether that load
 * has finished. Show displays the ad and then calls Init straight away, so the next interstitial
 * starts loading. The enable flag and the priority come from RemoteSettings, with defaults of on
 * and 1.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace Utils.ADS.Networks
{
    public class NetworkAdmob : IAdNetwork
    {
        private InterstitialAd m_interstitial;

        public NetworkAdmob()
        { }

        public string Name
        {
            get
            {
                return "AdMob";
            }
        }

        /// <summary>
        /// The finalizer releases the native interstitial if one was created; it runs whenever the
        /// garbage collector gets to it, not at a known time.
        /// </summary>
        ~NetworkAdmob()
        {
            if (m_interstitial != null)
            {
                m_interstitial.Destroy();
            }
        }

        public int GetPriority()
        {
            // AdsManager sorts ascending, so lower numbers are tried first; the default of 1 puts
            // AdMob ahead of UnityAds' default of 2.
            return RemoteSettings.GetInt("ADS_AdMob_Priority", 1);
        }

        /// <summary>
        /// Each call destroys and replaces m_interstitial and starts a new load, so IsReady stays
        /// false until that load finishes.
        /// </summary>
        public void Init()
        {
            MobileAds.Initialize("YOUR_ADMOB_APP_ID");
            if (m_interstitial != null)
            {
                m_interstitial.Destroy();
            }
            m_interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
            AdRequest request = new AdRequest.Builder().Build();
            m_interstitial.LoadAd(request);
        }

        public bool IsEnable()
        {
            return RemoteSettings.GetBool("ADS_AdMob", true);
        }

        public bool IsReady(EPlaceType place)
        {
            if (m_interstitial == null)
            {
                return false;
            }

            return m_interstitial.IsLoaded();
        }

        /// <summary>
        /// Returns true whenever m_interstitial exists; AdsManager calls IsReady just before this.
        /// </summary>
        public bool Show(EPlaceType place)
        {
            if (m_interstitial == null)
            {
                return false;
            }

            m_interstitial.Show();
            Init();
            return true;            
        }
    }
}
