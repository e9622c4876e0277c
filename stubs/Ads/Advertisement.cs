// Stands in for Unity Ads (UnityEngine.Advertisements): ready once initialised; each ad shown is recorded in Shown and printed.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>Placement id of each ad shown.</summary>
        public static readonly List<string> Shown = new List<string>();
        static bool s_initialized;

        static Advertisement() { Engine.Resetting += () => { Shown.Clear(); s_initialized = false; }; }

        public static void Initialize(string gameId) { s_initialized = true; }

        public static bool IsReady(string placementId) { return s_initialized; }

        public static void Show(string placementId)
        {
            if (!s_initialized)
                return;
            Shown.Add(placementId);
            Debug.Log("Unity Ads: shown " + placementId);
        }
    }
}
