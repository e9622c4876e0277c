// Stands in for the reception server's group, question and leaderboard services.
using System.Collections.Generic;
using System.Linq;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    /// <summary>
    /// A group; its first member is the host.
    /// </summary>
    public class PlayGroup
    {
        public List<int> members = new List<int>();
        public List<bool> ready = new List<bool>();
    }

    public partial class Reception
    {
        /// <summary>The group state pushed when the host starts the group.</summary>
        public const int GROUP_STARTED = 6;

        public PlayGroup group;

        Rc2Cl_ChangeGroupState GroupState(int iState = 0)
        {
            return new Rc2Cl_ChangeGroupState { m_state = iState, m_members = group.members.ToArray(), m_ready = group.ready.ToArray() };
        }

        /// <summary>
        /// Ready flags change for the sender; the host starts once a member is ready, and then every
        /// flag drops for the next match. Each connected member gets the new state.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_GroupAction.Request r)
        {
            int i = group != null ? group.members.IndexOf(a.id) : -1;
            bool bStart = r.m_action == EGroupAction.eGA_START;
            if (i < 0 || bStart && (i != 0 || !group.ready.Contains(true)))
            {
                return Ret(false, new Cl2Rc_GroupAction.Response());
            }

            if (!bStart)
            {
                group.ready[i] = r.m_action == EGroupAction.eGA_READY;
            }
            Rc2Cl_ChangeGroupState state = GroupState(bStart ? GROUP_STARTED : 0);
            if (bStart)
            {
                group.ready = group.ready.Select(x => false).ToList();
            }
            foreach (Account member in group.members.Select(Find).Where(m => m.Connected))
            {
                member.peer.Push(state);
            }
            return Ret(true, new Cl2Rc_GroupAction.Response());
        }

        /// <summary>
        /// Records the answer and pushes the next queued question.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_ServerQuestionResultMsg.Request r)
        {
            Rc2Cl_QuestionTask task = a.questions.Find(q => q.m_guid == r.m_strGuid);
            if (task != null)
            {
                a.answers[task.m_guid] = r.m_bAnswer;
                a.questions.Remove(task);
                if (a.questions.Count > 0)
                {
                    a.peer.Push(a.questions[0]);
                }
            }
            return Ret(task != null, new Cl2Rc_ServerQuestionResultMsg.Response());
        }

        /// <summary>
        /// Everyone by xp; rows outside the board are empty (xp 0).
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_GetTop5.Request r)
        {
            List<Account> board = accounts.OrderByDescending(x => x.xp).ThenBy(x => x.id).ToList();
            int iMy = board.IndexOf(a);
            System.Func<int, TopPlayerInfo> row = i => i >= 0 && i < board.Count ? new TopPlayerInfo { pos = i + 1, name = board[i].name, xp = board[i].xp } : new TopPlayerInfo();
            return Ret(true, new Cl2Rc_GetTop5.Response
            {
                m_top5 = Enumerable.Range(0, 5).Select(i => i < board.Count ? row(i) : null).ToArray(),
                m_my = row(iMy),
                m_above = row(iMy - 1),
                m_below = row(iMy + 1),
            });
        }
    }
}
