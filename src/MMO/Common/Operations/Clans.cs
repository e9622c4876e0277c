/*
 * Messages of the clan operations: creating a clan, kicking a member or leaving, reading one
 * clan's info and listing the top clans. Each operation class nests the Request the client sends
 * and the Response the server answers with.
 */
using System.Collections.Generic;
using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    public enum ETryCreateClanRet
    {
        ETCCR_OK,
        ETCCR_CLAN_NAME_INVALID_SYM,
        ETCCR_CLAN_NAME_ALREADY_EXIST,
        ETCCR_CLAN_SHORT_NAME_INVALID_SYM,
        ETCCR_CLAN_SHORT_NAME_ALREADY_EXIST,
        ETCCR_YOU_NOT_VIP,
        ETCCR_ERROR,
    }

    public class Cl2Rc_TryCreateClan
    {
        public class Request { public string m_strName, m_strShortName; }
        /// <summary>
        /// m_iClanId starts at -1, so an answer that sets no clan id carries -1; m_retCode tells
        /// whether the clan was made.
        /// </summary>
        public class Response { public ETryCreateClanRet m_retCode; public int m_iClanId = -1; }
    }

    /// <summary>
    /// The leader kicks a member; a member who kicks himself leaves. The answer holds the sender's
    /// clan afterwards.
    /// </summary>
    public class Cl2Rc_KickFromClanMsg
    {
        public class Request { public int m_iAccountId, m_iClanId; }
        public class Response { public int m_iClanId; }
    }

    public class Cl2Rc_GetClanInfoMsg
    {
        public class Request { public int m_iClanId; }
        public class Response { public ClanInfo m_info; }
    }

    public class Cl2Rc_GetTopClansMsg
    {
        public class Request { }
        public class Response { public List<TopClanInfo> m_clans; }
    }
}
