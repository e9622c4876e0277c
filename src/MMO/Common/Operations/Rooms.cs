/*
 * Messages for finding and entering games: the list of game servers, the open rooms each described
 * by an SGameRoomInfo, creating a custom game and joining one. Each operation class nests its
 * Request and its Response.
 */
using System.Collections.Generic;

namespace MMO.Common.Operations
{
    public struct SGameRoomInfo
    {
        public string m_guid;
        public string m_name;
        public string m_map;
        public string m_region;
        public int m_player;
        public int m_maxPlayer;
        public bool m_isPrivate;
    }

    public class Cl2Rc_GetGameServersList
    {
        public class Request { }
        /// <summary>
        /// Each server's name and the host:port its ping.txt is served on.
        /// </summary>
        public class Response { public string[] m_names, m_addresses; }
    }

    public class Cl2Rc_GetOpenGameRooms
    {
        public class Request { }
        public class Response { public List<SGameRoomInfo> m_rooms; }
    }

    public class Cl2Rc_CreateCustomGame
    {
        public class Request { public int m_iVehicleId, m_iMaxPlayers; public string m_strRegion, m_strPassword, m_strMap; }
        /// <summary>
        /// Because Response derives from AccountState, creating a game answers with the account's
        /// balance and items as they stand afterwards.
        /// </summary>
        public class Response : AccountState { }
    }

    public class Cl2Rc_JoinToCustomGame
    {
        public class Request { public string m_strGuid, m_strPassword; }
        public class Response { }
    }
}
