using System;
using UnityEngine;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Client.Unity.Operations;

namespace MMO.Client.Unity.Reseption
{
    public enum ERcConnectState
    {
        eRCC_DISCONNECTED,
        eRCC_CONNECTING,
        eRCC_CONNECTED,
        // The store code reads the connected state under this name.
        Connected = eRCC_CONNECTED,
    }

    public class GameServerInfo
    {
        public string name;
        /// <summary>
        /// host:port serving ping.txt.
        /// </summary>
        public string address;
        /// <summary>
        /// Milliseconds; 9999 until measured or when unreachable.
        /// </summary>
        public int ping;
    }

    /// <summary>
    /// The group the account plays in; the first member is its host.
    /// </summary>
    public class Group
    {
        public class MemberInfo
        {
            public int accountId;
            public bool ready;
        }

        public MemberInfo[] Members;

        public Group(Rc2Cl_ChangeGroupState state)
        {
            Members = new MemberInfo[state.m_members.Length];
            for (int i = 0; i < Members.Length; ++i)
            {
                Members[i] = new MemberInfo { accountId = state.m_members[i], ready = state.m_ready[i] };
            }
        }
    }

    /// <summary>
    /// The leaderboard as last fetched; DataTime is the Time.time it arrived.
    /// </summary>
    public class Top5Info
    {
        public bool Inited;
        public float DataTime;
        public TopPlayerInfo[] Top5 = new TopPlayerInfo[5];
        public TopPlayerInfo MyPos, RelativeTop, RelativeBottom;

        public event Action onUpdateData;

        public void TryUpdateData(Rc rc)
        {
            Cl2Rc_GetTop5.SendRequest(rc, (handler, ret) =>
            {
                if (ret != EOpRet.Ok)
                {
                    return;
                }

                var response = (handler as Cl2Rc_GetTop5.Handler).Response;
                Top5 = response.m_top5;
                MyPos = response.m_my;
                RelativeTop = response.m_above;
                RelativeBottom = response.m_below;
                DataTime = Time.time;
                Inited = true;
                if (onUpdateData != null)
                {
                    onUpdateData();
                }
            });
        }
    }
}
