using System;
using System.Collections.Generic;
using UnityEngine;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Client.Unity.Operations;

namespace MMO.Client.Unity.Reseption
{
    /// <summary>
    /// The account's session with the reception server. Connecting logs the account in and fills
    /// these values from the server's answer; each operation's answer updates them before its
    /// callback runs. RcClient services the connection every frame.
    /// </summary>
    public class Rc : NetPeer
    {
        public static Rc Instance { get; private set; }

        public ERcConnectState ConnectState = ERcConnectState.eRCC_DISCONNECTED;

        public int AccountId;
        public string UserName;
        public int Money;
        public int Golds;
        public int Xp;
        public bool IsVip;
        public string Token;
        /// <summary>
        /// Time.time when the login answer arrived.
        /// </summary>
        public float LoginTime;
        /// <summary>
        /// The account's age in seconds at login.
        /// </summary>
        public int AccountCreateSecondsTime;
        public List<StaticData.item> Items = new List<StaticData.item>();
        public SalesInfo Sales = new SalesInfo();
        public BundleInfo StarterBundle = new BundleInfo();
        public BundleInfo RotateBundle = new BundleInfo();

        /// <summary>
        /// -1 for none.
        /// </summary>
        public int ClanId = -1;
        public ClanInfo ClanInfo;
        public List<TopClanInfo> TopClans = new List<TopClanInfo>();
        public List<GameServerInfo> GameServers = new List<GameServerInfo>();
        /// <summary>
        /// Null when the account is in no group.
        /// </summary>
        public Group Group;
        public List<FriendInfo> Friends = new List<FriendInfo>();
        public List<string> NotReadedMessages = new List<string>();
        /// <summary>
        /// Pushed questions that arrived while nobody listened to OnServerQuestionTask.
        /// </summary>
        public List<Rc2Cl_QuestionTask> Tasks = new List<Rc2Cl_QuestionTask>();
        public Top5Info Top5Info = new Top5Info();

        public event Action<Rc2Cl_QuestionTask> OnServerQuestionTask;
        public event Action<Rc2Cl_ChangeGroupState> OnChangeGroupState;

        public Rc()
        {
            Instance = this;
        }

        /// <summary>
        /// onLoggedIn runs once the login answer has filled this session.
        /// </summary>
        public void Connect(string strAddress, string strUserName, Action onLoggedIn)
        {
            ConnectState = ERcConnectState.eRCC_CONNECTING;
            if (!Connect(strAddress))
            {
                ConnectState = ERcConnectState.eRCC_DISCONNECTED;
                return;
            }

            Cl2Rc_Login.SendRequest(this, strUserName, (handler, ret) =>
            {
                ConnectState = ret == EOpRet.Ok ? ERcConnectState.Connected : ERcConnectState.eRCC_DISCONNECTED;
                if (ret == EOpRet.Ok && onLoggedIn != null)
                {
                    onLoggedIn();
                }
            });
        }

        public void Apply(MMO.Common.Operations.AccountState state)
        {
            Money = state.m_iMoney;
            Golds = state.m_iGolds;
            Items = state.m_items;
        }

        public void Apply(MMO.Common.Operations.Cl2Rc_Login.Response login)
        {
            Apply((MMO.Common.Operations.AccountState)login);
            AccountId = login.m_iAccountId;
            UserName = login.m_strName;
            Xp = login.m_iXp;
            IsVip = login.m_bVip;
            Token = login.m_strToken;
            LoginTime = Time.time;
            AccountCreateSecondsTime = login.m_iAccountAgeSeconds;
            ClanId = login.m_iClanId;
            Sales = login.m_sales;
            Friends = login.m_friends;
            NotReadedMessages = login.m_unreadMessages;
            Group = login.m_group != null ? new Group(login.m_group) : null;
        }

        public bool IsHaveCustomItem(int iId)
        {
            return Items.Exists(item => !item.custom_item_id.IsNull && item.custom_item_id.Value == iId);
        }

        protected override void OnPush(object message)
        {
            var groupState = message as Rc2Cl_ChangeGroupState;
            if (groupState != null)
            {
                Group = new Group(groupState);
                if (OnChangeGroupState != null)
                {
                    OnChangeGroupState(groupState);
                }
            }

            var task = message as Rc2Cl_QuestionTask;
            if (task != null)
            {
                if (OnServerQuestionTask != null)
                {
                    OnServerQuestionTask(task);
                }
                else
                {
                    Tasks.Add(task);
                }
            }
        }

        /// <summary>
        /// Exchanges money for golds at the server's rate.
        /// </summary>
        public void TryBuyGold(int iGolds, Action<IOperationHandler, EOpRet> onDone)
        {
            Cl2Sv_BuyGolds.SendRequest(this, iGolds, string.Empty, string.Empty, string.Empty, onDone);
        }

        /// <summary>
        /// Credits a paid store pack of iMoney; the amount travels hashed with this session's token.
        /// </summary>
        public void TryBuyMoney(int iMoney, string strTransactionId, string strPurchaseToken, Action<IOperationHandler, EOpRet> onDone)
        {
            Cl2Sv_BuyGolds.SendRequest(this, 0, MMO.Common.Utils.Shop.GetHashFromMoney(Token, iMoney), strTransactionId, strPurchaseToken, onDone);
        }

        public void TryBuyVehicle(int iVehicleId, string strTransactionId, string strToken, string strReceipt, Action<IOperationHandler, EOpRet> onDone)
        {
            MMO.Client.Unity.Operations.TryBuyVehicle.SendRequest(this, iVehicleId, strTransactionId, strToken, strReceipt, onDone);
        }

        public void TryBuyBundle(int iBundleId, string strTransactionId, string strPurchaseToken, Action<IOperationHandler, EOpRet> onDone)
        {
            Cl2Rc_TryBuyBundle.SendRequest(this, iBundleId, strTransactionId, strPurchaseToken, onDone);
        }

        public void GetBundles(Action<IOperationHandler, EOpRet> onDone)
        {
            Cl2Rc_GetBundles.SendRequest(this, onDone);
        }
    }
}
