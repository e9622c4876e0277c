/*
 * Sends group actions, answers to server questions and the leaderboard request to the reception
 * server. None of them passes an apply step, so Rc stays unchanged and callers read results from
 * the handler in onDone, as Top5Info.TryUpdateData does.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Reseption;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_GroupAction : MMO.Common.Operations.Cl2Rc_GroupAction
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, EGroupAction action, Action<IOperationHandler, EOpRet> onDone)
        {
            // Rc.Group is set only from the login answer or an Rc2Cl_ChangeGroupState push, never
            // from this answer.
            new Handler { Request = new Request { m_action = action } }.Send(rc, null, onDone);
        }
    }

    public class Cl2Rc_ServerQuestionResult : Cl2Rc_ServerQuestionResultMsg
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, string strGuid, bool bAnswer, Action<IOperationHandler, EOpRet> onDone)
        {
            // bAnswer is the yes or no reply to the question identified by strGuid.
            new Handler { Request = new Request { m_strGuid = strGuid, m_bAnswer = bAnswer } }.Send(rc, null, onDone);
        }
    }

    public class Cl2Rc_GetTop5 : MMO.Common.Operations.Cl2Rc_GetTop5
    {
        public class Handler : OperationHandler<Request, Response> { }

        public static void SendRequest(Rc rc, Action<IOperationHandler, EOpRet> onDone)
        {
            new Handler { Request = new Request() }.Send(rc, null, onDone);
        }
    }
}
