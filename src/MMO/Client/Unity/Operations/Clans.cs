/*
 * Sends clan operations to the reception server through OperationHandler.Send. Each passes its own
 * apply lambda, which copies the answer's clan id, clan info or top list into Rc before onDone
 * runs. On a failed answer, Rc keeps its previous values.
 */
using System;
using MMO.Common;
using MMO.Client.Unity.Reseption;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryCreateClan : MMO.Common.Operations.Cl2Rc_TryCreateClan
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, string strName, string strShortName, Action<IOperationHandler, EOpRet> onDone)
        {
            // A negative m_iClanId leaves rc.ClanId untouched, so an Ok answer that creates no
            // clan does not clear the stored id.
            new Handler { Request = new Request { m_strName = strName, m_strShortName = strShortName } }
                .Send(rc, r => { if (r.m_iClanId >= 0) rc.ClanId = r.m_iClanId; }, onDone);
        }
    }

    public class Cl2Rc_KickFromClan : MMO.Common.Operations.Cl2Rc_KickFromClanMsg
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, int iAccountId, int iClanId, Action<IOperationHandler, EOpRet> onDone)
        {
            // Unlike creation, the answer's id is copied even when negative, so an answer of -1
            // sets rc.ClanId to -1, meaning no clan.
            new Handler { Request = new Request { m_iAccountId = iAccountId, m_iClanId = iClanId } }.Send(rc, r => rc.ClanId = r.m_iClanId, onDone);
        }
    }

    public class Cl2Rc_GetClanInfo : MMO.Common.Operations.Cl2Rc_GetClanInfoMsg
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, int iClanId, Action<IOperationHandler, EOpRet> onDone)
        {
            // ClanInfo is replaced whole, so it holds the last clan fetched, which need not be
            // rc.ClanId's clan.
            new Handler { Request = new Request { m_iClanId = iClanId } }.Send(rc, r => rc.ClanInfo = r.m_info, onDone);
        }
    }

    public class Cl2Rc_GetTopClans : MMO.Common.Operations.Cl2Rc_GetTopClansMsg
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, Action<IOperationHandler, EOpRet> onDone)
        {
            new Handler { Request = new Request() }.Send(rc, r => rc.TopClans = r.m_clans, onDone);
        }
    }
}
