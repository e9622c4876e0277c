/*
 * Each nested class pairs a shared operation type with a typed Handler and a static SendRequest,
 * which fills the request and sends it through OperationHandler.Send. The apply delegate it passes
 * decides which part of Rc's state is updated on an Ok answer, and that update happens before
 * onDone runs. Most pass rc.Apply; rename and weapon drop pass null, so those answers change
 * nothing in Rc.
 */
using System;
using MMO.Common;
using MMO.Client.Unity.Reseption;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_Login : MMO.Common.Operations.Cl2Rc_Login
    {
        /// <summary>
        /// Handler adds no members of its own; it fixes the generic types, so a caller can cast the
        /// handler given to onDone and read a typed Response.
        /// </summary>
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, string strName, Action<IOperationHandler, EOpRet> onDone)
        {
            // rc.Apply binds to the Cl2Rc_Login.Response overload here. That overload also sets
            // the account id, name, token, clan, friends, group and LoginTime, and Rc.Connect
            // relies on this order to call onLoggedIn with a filled session.
            new Handler { Request = new Request { m_strName = strName } }.Send(rc, rc.Apply, onDone);
        }
    }

    public class Cl2Rc_TryChangeName : MMO.Common.Operations.Cl2Rc_TryChangeName
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, string strName, Action<IOperationHandler, EOpRet> onDone)
        {
            // With no apply step, a successful rename does not change rc.UserName here.
            new Handler { Request = new Request { m_strName = strName } }.Send(rc, null, onDone);
        }
    }

    public class Cl2Rc_TryBuyWeapon : MMO.Common.Operations.Cl2Rc_TryBuyWeapon
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, int iWeaponId, Action<IOperationHandler, EOpRet> onDone)
        {
            // rc.Apply takes the overload that matches this Response, so the purchase's result is
            // in Rc before onDone runs.
            new Handler { Request = new Request { m_iWeaponId = iWeaponId } }.Send(rc, rc.Apply, onDone);
        }
    }

    public class Cl2Rc_TryBuyCustomItem : MMO.Common.Operations.Cl2Rc_TryBuyCustomItem
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, int iCustomItemId, Action<IOperationHandler, EOpRet> onDone)
        {
            new Handler { Request = new Request { m_iCustomItemId = iCustomItemId } }.Send(rc, rc.Apply, onDone);
        }
    }

    public class TryBuyVehicle : MMO.Common.Operations.TryBuyVehicle
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, int iVehicleId, string strTransactionId, string strToken, string strReceipt, Action<IOperationHandler, EOpRet> onDone)
        {
            // The transaction id, token and receipt are passed through unchanged; the client does
            // no checking of them.
            new Handler { Request = new Request { m_iVehicleId = iVehicleId, m_strTransactionId = strTransactionId, m_strToken = strToken, m_strReceipt = strReceipt } }
                .Send(rc, rc.Apply, onDone);
        }
    }

    public class Cl2Rc_GetBundles : MMO.Common.Operations.Cl2Rc_GetBundles
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, Action<IOperationHandler, EOpRet> onDone)
        {
            // Instead of rc.Apply, this lambda replaces both bundle slots with the answer's
            // starter and rotate bundles. On a failed answer the previous values stay.
            new Handler { Request = new Request() }.Send(rc, r => { rc.StarterBundle = r.m_starter; rc.RotateBundle = r.m_rotate; }, onDone);
        }
    }

    public class Cl2Rc_TryBuyBundle : MMO.Common.Operations.Cl2Rc_TryBuyBundleMsg
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, int iBundleId, string strTransactionId, string strPurchaseToken, Action<IOperationHandler, EOpRet> onDone)
        {
            new Handler { Request = new Request { m_iBundleId = iBundleId, m_strTransactionId = strTransactionId, m_strPurchaseToken = strPurchaseToken } }
                .Send(rc, rc.Apply, onDone);
        }
    }

    public class Cl2Sv_BuyGolds : MMO.Common.Operations.Cl2Sv_BuyGoldsMsg
    {
        public class Handler : OperationHandler<Request, Response> { }

        /// <summary>
        /// strToken empty: exchange money for iGolds; otherwise a store credit (Rc.TryBuyMoney).
        /// </summary>
        public static void SendRequest(Rc rc, int iGolds, string strToken, string strTransactionId, string strPurchaseToken, Action<IOperationHandler, EOpRet> onDone)
        {
            // For example, Rc.TryBuyGold(100, ...) sends m_iGolds 100 with three empty strings.
            // Rc.TryBuyMoney instead sends m_iGolds 0 with the hash in m_strToken and the store
            // ids.
            new Handler { Request = new Request { m_iGolds = iGolds, m_strToken = strToken, m_strTransactionId = strTransactionId, m_strPurchaseToken = strPurchaseToken } }
                .Send(rc, rc.Apply, onDone);
        }
    }

    public class Cl2Sv_DropWeapon : MMO.Common.Operations.Cl2Sv_DropWeaponMsg
    {
        public class Handler : OperationHandler<Request, Response> { }

        /// <summary>
        /// Sent on the match connection.
        /// </summary>
        public static void SendRequest(NetPeer game, int iWeaponId, int iSlot, Action<IOperationHandler, EOpRet> onDone)
        {
            // This sends through whatever NetPeer is given and passes no apply step. The local
            // player's weapon list changes only when NetGame.OnPush handles a Sv2Cl_WeaponRemoved
            // push.
            new Handler { Request = new Request { m_iWeaponId = iWeaponId, m_iSlot = iSlot } }.Send(game, null, onDone);
        }
    }
}
