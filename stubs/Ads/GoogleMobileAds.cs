// Stands in for Google Mobile Ads (GoogleMobileAds.Api): an interstitial is loaded as soon as it is asked to load;
// each one shown is recorded in InterstitialAd.Shown and printed.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        /// <summary>Ad unit id of each interstitial shown.</summary>
        public static readonly List<string> Shown = new List<string>();
        readonly string m_unitId;
        bool m_loaded;

        static InterstitialAd() { Engine.Resetting += Shown.Clear; }

        public InterstitialAd(string adUnitId) { m_unitId = adUnitId; }

        public void LoadAd(AdRequest request) { m_loaded = true; }

        public bool IsLoaded() { return m_loaded; }

        public void Show()
        {
            if (!m_loaded)
                return;
            m_loaded = false;
            Shown.Add(m_unitId);
            Debug.Log("AdMob: interstitial shown " + m_unitId);
        }

        public void Destroy() { m_loaded = false; }
    }
}
