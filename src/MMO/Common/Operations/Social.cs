using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    public enum EGroupAction
    {
        eGA_READY,
        eGA_NOT_READY,
        eGA_START,
    }

    /// <summary>
    /// The group's new state reaches every member as Rc2Cl_ChangeGroupState.
    /// </summary>
    public class Cl2Rc_GroupAction
    {
        public class Request { public EGroupAction m_action; }
        public class Response { }
    }

    public class Cl2Rc_ServerQuestionResultMsg
    {
        public class Request { public string m_strGuid; public bool m_bAnswer; }
        public class Response { }
    }

    /// <summary>
    /// The leaderboard by xp: the first five, the player's row and the rows just above and below.
    /// </summary>
    public class Cl2Rc_GetTop5
    {
        public class Request { }
        public class Response { public TopPlayerInfo[] m_top5; public TopPlayerInfo m_my, m_above, m_below; }
    }
}
