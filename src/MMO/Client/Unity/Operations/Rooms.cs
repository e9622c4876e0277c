/*
 * Requests server lists and custom games from the reception server. Only the server list and
 * custom game creation change Rc. Listing open rooms and joining pass no apply step, so their
 * results are read from the handler's Response in onDone.
 */
using System;
using System.Collections.Generic;
using MMO.Common;
using MMO.Client.Unity.Reseption;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_GetGameServersList : MMO.Common.Operations.Cl2Rc_GetGameServersList
    {
        public class Handler : OperationHandler<Request, Response> { }

        /// <summary>
        /// Rc.GameServers gets the listed servers, their pings not measured yet.
        /// </summary>
        public static void SendRequest(Rc rc, Action<IOperationHandler, EOpRet> onDone)
        {
            // The list is rebuilt from scratch on every Ok answer, which drops any pings measured
            // for the previous list.
            new Handler { Request = new Request() }.Send(rc, r =>
            {
                rc.GameServers = new List<GameServerInfo>();
                // m_names and m_addresses are paired by index. The loop walks m_names, so
                // m_addresses needs at least as many entries.
                for (int i = 0; i < r.m_names.Length; ++i)
                {
                    rc.GameServers.Add(new GameServerInfo { name = r.m_names[i], address = r.m_addresses[i], ping = 9999 });
                }
            }, onDone);
        }
    }

    public class Cl2Rc_GetOpenGameRooms : MMO.Common.Operations.Cl2Rc_GetOpenGameRooms
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, Action<IOperationHandler, EOpRet> onDone)
        {
            new Handler { Request = new Request() }.Send(rc, null, onDone);
        }
    }

    public class Cl2Rc_CreateCustomGame : MMO.Common.Operations.Cl2Rc_CreateCustomGame
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, int iVehicleId, int iMaxPlayers, string strRegion, string strPassword, string strMap, Action<IOperationHandler, EOpRet> onDone)
        {
            // rc.Apply takes the overload that matches this Response, so whatever account state
            // the answer carries is in Rc before onDone runs.
            new Handler { Request = new Request { m_iVehicleId = iVehicleId, m_iMaxPlayers = iMaxPlayers, m_strRegion = strRegion, m_strPassword = strPassword, m_strMap = strMap } }
                .Send(rc, rc.Apply, onDone);
        }
    }

    public class Cl2Rc_JoinToCustomGame : MMO.Common.Operations.Cl2Rc_JoinToCustomGame
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, string strGuid, string strPassword, Action<IOperationHandler, EOpRet> onDone)
        {
            // The password is sent as given. With no apply step, joining changes nothing in Rc.
            new Handler { Request = new Request { m_strGuid = strGuid, m_strPassword = strPassword } }.Send(rc, null, onDone);
        }
    }
}
