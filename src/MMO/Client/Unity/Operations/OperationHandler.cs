using System;
using MMO.Common;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// One operation in flight: the request sent and, once answered, the server's response.
    /// </summary>
    public class OperationHandler<TRequest, TResponse> : IOperationHandler where TResponse : class
    {
        public TRequest Request;
        public TResponse Response;

        public object GetResponse()
        {
            return Response;
        }

        /// <summary>
        /// On an Ok answer apply brings the client's state up to date first, so the callback reads
        /// fresh values.
        /// </summary>
        public void Send(NetPeer peer, Action<TResponse> apply, Action<IOperationHandler, EOpRet> onDone)
        {
            peer.Send(Request, (ret, response) =>
            {
                Response = response as TResponse;
                if (ret == EOpRet.Ok && apply != null)
                {
                    apply(Response);
                }
                if (onDone != null)
                {
                    onDone(this, ret);
                }
            });
        }
    }
}
