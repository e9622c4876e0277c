/*
 * Wraps Unity Ads in IAdNetwork. Init starts the SDK, and both IsReady and Show use the "video"
 * placement whatever place is passed in. The enable flag and the priority come from
 * RemoteSettings, with defaults of on and 2, so with default settings it is tried after AdMob.
 */
using UnityEngine;

using UnityEngine.Advertisements;

namespace Utils.ADS.Networks
{
    public class NetworkUnityAds : IAdNetwork
    {
        public NetworkUnityAds()
        {
        }

        public string Name
        {
            get
            {
                return "UnityAds";
            }
        }

        public void Init()
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        public bool IsEnable()
        {
            return RemoteSettings.GetBool("ADS_UnityAds", true);
        }

        public int GetPriority()
        {
            return RemoteSettings.GetInt("ADS_UnityAds_Priority", 2);
        }

        public bool IsReady(EPlaceType place)
        {
            return Advertisement.IsReady("video");
        }

        public bool Show(EPlaceType place)
        {
            Advertisement.Show("video");
            return true;
        }
    }
}
