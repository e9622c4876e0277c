// Stands in for the reception server's clans: creation checks, kicks and leaving, info, the top.
using System.Collections.Generic;
using System.Linq;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    public class Clan
    {
        public int id;
        public string name;
        public string short_name;
        public int leader;
    }

    public partial class Reception
    {
        public List<Clan> clans = new List<Clan>();

        IEnumerable<Account> Members(Clan c)
        {
            return accounts.Where(a => a.clan == c.id);
        }

        /// <summary>
        /// A clan's score is its members' xp.
        /// </summary>
        public int Score(Clan c)
        {
            return Members(c).Sum(a => a.xp);
        }

        (EOpRet, object) On(Account a, Cl2Rc_TryCreateClan.Request r)
        {
            ETryCreateClanRet ret =
                a.clan >= 0 ? ETryCreateClanRet.ETCCR_ERROR
                : !a.vip ? ETryCreateClanRet.ETCCR_YOU_NOT_VIP
                : !Valid(r.m_strName, 3, 20, " ") ? ETryCreateClanRet.ETCCR_CLAN_NAME_INVALID_SYM
                : clans.Exists(c => c.name.ToLower() == r.m_strName.ToLower()) ? ETryCreateClanRet.ETCCR_CLAN_NAME_ALREADY_EXIST
                : !Valid(r.m_strShortName, 2, 4, "") ? ETryCreateClanRet.ETCCR_CLAN_SHORT_NAME_INVALID_SYM
                : clans.Exists(c => c.short_name.ToLower() == r.m_strShortName.ToLower()) ? ETryCreateClanRet.ETCCR_CLAN_SHORT_NAME_ALREADY_EXIST
                : ETryCreateClanRet.ETCCR_OK;
            if (ret == ETryCreateClanRet.ETCCR_OK)
            {
                var clan = new Clan { id = clans.Select(c => c.id).DefaultIfEmpty().Max() + 1, name = r.m_strName, short_name = r.m_strShortName, leader = a.id };
                clans.Add(clan);
                a.clan = clan.id;
            }
            return Ret(true, new Cl2Rc_TryCreateClan.Response { m_retCode = ret, m_iClanId = ret == ETryCreateClanRet.ETCCR_OK ? a.clan : -1 });
        }

        /// <summary>
        /// The leader kicks any member; anyone may kick himself, which is leaving. A leader who
        /// leaves hands the clan on to the next member, or the clan ends with him.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_KickFromClanMsg.Request r)
        {
            Clan clan = clans.Find(c => c.id == r.m_iClanId);
            Account target = Find(r.m_iAccountId);
            bool bOk = clan != null && target != null && target.clan == clan.id && (target == a || clan.leader == a.id);
            if (bOk)
            {
                target.clan = -1;
                Account next = Members(clan).FirstOrDefault();
                if (next == null)
                {
                    clans.Remove(clan);
                }
                else if (clan.leader == target.id)
                {
                    clan.leader = next.id;
                }
            }
            return Ret(bOk, new Cl2Rc_KickFromClanMsg.Response { m_iClanId = a.clan });
        }

        (EOpRet, object) On(Account a, Cl2Rc_GetClanInfoMsg.Request r)
        {
            Clan clan = clans.Find(c => c.id == r.m_iClanId);
            if (clan == null)
            {
                return Ret(false, new Cl2Rc_GetClanInfoMsg.Response());
            }
            return Ret(true, new Cl2Rc_GetClanInfoMsg.Response
            {
                m_info = new ClanInfo
                {
                    m_name = clan.name,
                    m_score = Score(clan),
                    m_leaderId = clan.leader,
                    m_members = Members(clan).Select(m => new ClanMember { m_id = m.id, m_name = m.name, m_onlineUtc = m.Connected ? System.DateTime.UtcNow : m.last_online }).ToList(),
                }
            });
        }

        (EOpRet, object) On(Account a, Cl2Rc_GetTopClansMsg.Request r)
        {
            return Ret(true, new Cl2Rc_GetTopClansMsg.Response
            {
                m_clans = clans.OrderByDescending(Score).Take(10).Select(c => new TopClanInfo { m_name = c.name, m_members = Members(c).Count(), m_score = Score(c) }).ToList()
            });
        }
    }
}
