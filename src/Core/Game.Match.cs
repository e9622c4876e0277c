using System;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Reseption;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The match side of the game: the match connection, entering the world and its events.
    /// </summary>
    public partial class Game
    {
        public NetGame NetGame { get; private set; }

        public event Action<Item> OnConnectPlayer;
        public event Action<string, object> onGameRulesPropertyChanged;

        /// <summary>
        /// Connects the match to the server the settings name.
        /// </summary>
        public void Init(GameSettings settings)
        {
            NetGame = new NetGame();
            // A failed connect is only logged; NetGame stays set, so the calls that follow still
            // reach the unconnected object.
            if (!NetGame.Connect(settings.ServerAddress))
                Debug.Log("Game: no match server at " + settings.ServerAddress);
        }

        /// <summary>
        /// At once when the local player is there, else once it connects.
        /// </summary>
        public void WaitPlayerConnected(Action<Item> onConnected)
        {
            // When the local player already exists, the callback runs at once with its Item and
            // nothing is subscribed.
            if (Rules != null && Rules.LocalPlayer != null)
            {
                onConnected(Rules.LocalPlayer.Item);
                return;
            }
            // The wrapper unsubscribes itself before calling on, so each registration runs at most
            // once, on the first OnConnectPlayer after it.
            Action<Item> once = null;
            once = item =>
            {
                OnConnectPlayer -= once;
                onConnected(item);
            };
            OnConnectPlayer += once;
        }

        public void OnLoadingWorldComplite()
        {
            // Needs Init to have run first, since NetGame is read here; the account id and token
            // come from Rc.
            NetGame.EnterToWorld(Rc.Instance.AccountId, Rc.Instance.Token);
        }

        /// <summary>
        /// Leaves the match and drops its objects.
        /// </summary>
        public void EndGame()
        {
            // Each step checks for null, so this also works when no match is running; Rules is
            // null afterwards.
            if (NetGame != null)
                NetGame.Disconnect();
            NetGame = null;
            if (Rules != null)
                UnityEngine.Object.Destroy(Rules.gameObject);
            Rules = null;
        }

        internal void OnEnterToWorld(Item avatar, Cl2Sv_EnterToWorld.Response data)
        {
            // The player prefab is copied under the rules object; the server answer supplies only
            // x and z, so y is always 0.
            Player player = UnityEngine.Object.Instantiate(Rules.m_playerPref, Rules.transform);
            player.transform.position = new Vector3(data.m_x, 0, data.m_z);
            player.Item = avatar;
            // The slot index maps onto ESlotType by value: 0 PRIMARY, 1 PISTOL, 2 ITEM, 3 GRENADE.
            foreach (WeaponInfo weapon in data.m_weapons)
                player.AddWeapon((Weapon.ESlotType)weapon.m_iSlot, weapon.m_iInstanceId, weapon.m_iWeaponId, weapon.m_iBullets, weapon.m_iStorage);
            Rules.LocalPlayer = player;
            // LocalPlayer is set before the event fires, so a WaitPlayerConnected made from inside
            // a handler runs at once.
            if (OnConnectPlayer != null)
                OnConnectPlayer(avatar);
        }

        internal void OnRulesPropertyChanged(string strName, object value)
        {
            if (onGameRulesPropertyChanged != null)
                onGameRulesPropertyChanged(strName, value);
        }

        internal void OnGameResult(PlayerGameResult result)
        {
            // The dialog is shown before Init, since it waits hidden until the result.
            Rules.m_finalDlg.gameObject.SetActive(true);
            Rules.m_finalDlg.Init(result);
        }
    }
}
