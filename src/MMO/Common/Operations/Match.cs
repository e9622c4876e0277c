using System.Collections.Generic;
using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    /// <summary>
    /// Sent on the match connection once the map has loaded: the account enters the match and is
    /// spawned on a team with its weapons; the answer also carries the rules' properties.
    /// </summary>
    public class Cl2Sv_EnterToWorld
    {
        public class Request { public int m_iAccountId; public string m_strToken; }

        public class Response
        {
            public int m_iTeam;
            public float m_x, m_z;
            public List<WeaponInfo> m_weapons;
            public Dictionary<string, object> m_properties;
        }
    }
}
