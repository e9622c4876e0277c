using System.Collections.Generic;
using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    // Each operation's messages are nested in a class named after it. Where a first-commit file
    // names the client's operation class beside this namespace, the class here ends in Msg.

    /// <summary>
    /// The balance and items after an operation that changed them.
    /// </summary>
    public class AccountState
    {
        public int m_iMoney;
        public int m_iGolds;
        public List<StaticData.item> m_items;
    }

    public class Cl2Rc_Login
    {
        public class Request { public string m_strName; }

        public class Response : AccountState
        {
            public int m_iAccountId;
            public string m_strName;
            public int m_iXp;
            public bool m_bVip;
            public string m_strToken;
            public int m_iAccountAgeSeconds;
            public int m_iClanId;
            public SalesInfo m_sales;
            public List<FriendInfo> m_friends;
            public List<string> m_unreadMessages;
            /// <summary>
            /// Null when the account is in no group.
            /// </summary>
            public Rc2Cl_ChangeGroupState m_group;
        }
    }

    public class Cl2Rc_TryChangeName
    {
        public class Request { public string m_strName; }
        /// <summary>
        /// 0 renamed, 1 bad symbol, 2 name taken.
        /// </summary>
        public class Response { public int m_iErrorCode; }
    }

    public class Cl2Rc_TryBuyWeapon
    {
        public class Request { public int m_iWeaponId; }
        public class Response : AccountState { public bool m_success; }
    }

    public class Cl2Rc_TryBuyCustomItem
    {
        public class Request { public int m_iCustomItemId; }
        public class Response : AccountState { public bool m_success; }
    }

    public class TryBuyVehicle
    {
        /// <summary>
        /// Vehicle id -1 buys a random one the account lacks.
        /// </summary>
        public class Request { public int m_iVehicleId; public string m_strTransactionId, m_strToken, m_strReceipt; }
        public class Response : AccountState { public bool m_bSuccess; public int m_iVehicleId; }
    }

    public class Cl2Rc_GetBundles
    {
        public class Request { }
        public class Response { public BundleInfo m_starter, m_rotate; }
    }

    public class Cl2Rc_TryBuyBundleMsg
    {
        public class Request { public int m_iBundleId; public string m_strTransactionId, m_strPurchaseToken; }
        public class Response : AccountState { public bool m_bSuccess; public int m_bundleID; }
    }

    /// <summary>
    /// Golds for money when m_strToken is empty; otherwise a store credit of the money amount that
    /// m_strToken hashes (Utils.Shop).
    /// </summary>
    public class Cl2Sv_BuyGoldsMsg
    {
        public class Request { public int m_iGolds; public string m_strToken, m_strTransactionId, m_strPurchaseToken; }
        /// <summary>
        /// m_iVehicleId: the hat the starter pack gave, else -1.
        /// </summary>
        public class Response : AccountState { public bool m_bSuccess; public int m_iVehicleId = -1; }
    }

    /// <summary>
    /// Sent on the match connection; the match takes the weapon out of the player's slot.
    /// </summary>
    public class Cl2Sv_DropWeaponMsg
    {
        public class Request { public int m_iWeaponId; public int m_iSlot; }
        public class Response { }
    }
}
