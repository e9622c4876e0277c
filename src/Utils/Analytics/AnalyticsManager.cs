/*
 * Turns game events into named custom analytics events, each sent to both Unity Analytics and
 * Fabric Answers through the private CustomEvent helper. Callers reach it through the lazily
 * created Instance singleton, and Init sets a client id as the Unity Analytics user id. Each
 * handler builds a string-keyed parameter dictionary, and several of them add the device's system
 * language. The purchase handlers put the price into either money or golds depending on whether it
 * is a hard price, and choose a different event name for each case.
 */
using UnityEngine;
using Fabric.Answers;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Utils.Analytics
{
    public class AnalyticsManager
    {
        static private AnalyticsManager s_manager = null;

        static public AnalyticsManager Instance
        {
            get
            {
                if (s_manager == null)
                {
                    s_manager = new AnalyticsManager();
                }
                return s_manager;
            }
        }

        public AnalyticsManager() { }

        /// <summary>
        /// Sets the user id only for Unity Analytics; nothing here passes an id to Fabric.
        /// </summary>
        public void Init(string clientId)
        {
            UnityEngine.Analytics.Analytics.SetUserId(clientId);
        }

        public void SetUserProperty(string name, string value)
        {
        }



        //--------------------------------
        //Event handler
        //--------------------------------        

        public void OnBuyHat(string name, int price, bool isHardPrice, bool isVip)
        {
            // Exactly one of money and golds receives the price. Example: a price of 50 with
            // isHardPrice false gives money 0, golds 50 and the event BuyHat. With isHardPrice
            // true it gives money 50, golds 0 and the event BuyHat_Prem.
            int money = 0;
            int golds = 0;
            if (isHardPrice)
            {
                money = price;
            }
            else
            {
                golds = price;
            }

            if (!isHardPrice)
            {
                CustomEvent("BuyHat", new Dictionary<string, object>
            {
                {"name", name }, 
                { "money", money },
                { "golds", golds },
                { "vip", isVip}
            });
            }
            else
            {
                CustomEvent("BuyHat_Prem", new Dictionary<string, object>
                {
                    {"name", name },
                    { "money", money },
                    { "golds", golds },
                    { "vip", isVip}
                });
            }
        }

        public void OnLobbyRestart(string name, string err)
        {
            CustomEvent("LobbyRestart", new Dictionary<string, object>
            {
                {"name", name },
                {"error", err },
                {"language", Application.systemLanguage.ToString() }
            });
        }

        public void OnBuyWeapon(string name)
        {
            CustomEvent("buy_consumable", new Dictionary<string, object>() { { "name", name } });
        }

        /// <summary>
        /// ToString is called on internet and err, so passing null for either throws
        /// NullReferenceException before any event is sent.
        /// </summary>
        public void OnLogin(bool success, string internet, string err)
        {
            CustomEvent("login", new Dictionary<string, object>()
            {
                { "success", success.ToString()},
                { "internet", internet.ToString()},
                { "err", err.ToString()}
            });
        }

        /// <summary>
        /// The caller's dictionary is passed straight through, so its keys and values are whatever
        /// the caller built.
        /// </summary>
        public void OnBattleEnd(Dictionary<string, object> param)
        {
            CustomEvent("on_battle_end", param);
        }
        public void OnBattleWinEnd()
        {
            CustomEvent("on_battle_end_win", new Dictionary<string, object>());
        }
        public void OnStartBattle()
        {
            CustomEvent("start_battle", new Dictionary<string, object>());
        }
        public void OnPlayerSpawn()
        {
            CustomEvent("on_player_spawn", new Dictionary<string, object>());
        }
        public void OnStartGameRules()
        {
            CustomEvent("start_game_rules", new Dictionary<string, object>());
        }

        /// <summary>
        /// Uses the same money/golds split and event naming as OnBuyHat, with BuyParachute and
        /// BuyParachute_Prem as the two event names.
        /// </summary>
        public void OnBuyParachute(string name, int price, bool isHardPrice, bool isVip)
        {
            int money = 0;
            int golds = 0;
            if (isHardPrice)
            {
                money = price;
            }
            else
            {
                golds = price;
            }

            if (!isHardPrice)
            {
                CustomEvent("BuyParachute", new Dictionary<string, object>
            {
                {"name", name },
                { "money", money },
                { "golds", golds },
                { "vip", isVip}
            });
            }
            else
            {
                CustomEvent("BuyParachute_Prem", new Dictionary<string, object>
                {
                    {"name", name },
                    { "money", money },
                    { "golds", golds },
                    { "vip", isVip}
                });
            }
        }

        /// <summary>
        /// AdsManager.Show calls this with the name of the network that showed an ad, or with a
        /// fixed name when no network succeeded.
        /// </summary>
        public void OnRequestShowAds(string adsName)
        {
            CustomEvent("RequestShowAds", new Dictionary<string, object>() { { "networkId", adsName }, { "language", Application.systemLanguage.ToString() } });
        }

        public void OnDisconnectFromBattle(string serverName)
        {
            CustomEvent("DisconnectFromBattle", new Dictionary<string, object>() { { "server", serverName }, { "language", Application.systemLanguage.ToString() } });
        }

        public void SetCurrentScreen(string screenName, string className)
        {
        }

        public void OnShowOurBanner()
        {
            CustomEvent("ShowOurBanner", new Dictionary<string, object>() { { "language", Application.systemLanguage.ToString() } });
        }

        //--------------------------------
        //Common event handler
        //--------------------------------        

        private void CustomEvent(string name, Dictionary<string, object> param)
        {
            // Each backend sits in its own try, so an exception from Unity Analytics is logged and
            // Fabric still receives the event.
            try
            {
                UnityEngine.Analytics.Analytics.CustomEvent(name, param);
            }
            catch
            { Debug.LogError("Anal:Unity - error"); }
            {
                // This block follows the first try/catch and runs on every call, whatever happened
                // with Unity. A Fabric exception is logged and swallowed, so callers never see a
                // Fabric error.
                try {
                    Fabric.Answers.Answers.LogCustom(name, param);
                } catch {
                    Debug.LogError("Anal:Fabric - error");
                }
            }
        }
    }
}
