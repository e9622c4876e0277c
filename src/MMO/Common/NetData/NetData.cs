using System;
using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Pushed to every member when the group changes; state 6 means the group has started.
    /// </summary>
    public class Rc2Cl_ChangeGroupState
    {
        public int m_state;
        public int[] m_members;
        public bool[] m_ready;
    }

    /// <summary>
    /// A question the server asks the player; the answer goes back with its guid.
    /// </summary>
    public class Rc2Cl_QuestionTask
    {
        public string m_guid;
        public string m_text;
    }

    public class ClanMember
    {
        public int m_id;
        public string m_name;
        public DateTime m_onlineUtc;
    }

    public class ClanInfo
    {
        public string m_name;
        public int m_score;
        public int m_leaderId;
        public List<ClanMember> m_members;
    }

    public class TopClanInfo
    {
        public string m_name;
        public int m_members;
        public int m_score;
    }

    public class FriendInfo
    {
        public bool online;
    }

    /// <summary>
    /// A leaderboard row; pos counts from 1, and an empty row has xp 0.
    /// </summary>
    public class TopPlayerInfo
    {
        public int pos;
        public string name;
        public int xp;
    }

    /// <summary>
    /// An offered bundle; id -1 when there is none.
    /// </summary>
    public class BundleInfo
    {
        public int id = -1;
        public DateTime endtime;
    }

    /// <summary>
    /// Bonus tiers used per money pack: the first purchase uses x20, the second x15.
    /// </summary>
    public class SalesInfo
    {
        public bool small_x20, small_x15, medium_x20, medium_x15, big_x20, big_x15, big2_x20, big2_x15, ultra_x20, ultra_x15;
    }
}
