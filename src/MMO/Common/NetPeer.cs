using System;
using System.Collections.Generic;

namespace MMO.Common
{
    public enum EOpRet
    {
        Ok,
        ET_Error,
    }

    /// <summary>
    /// An operation sent to a server; once answered, GetResponse gives the server's answer.
    /// </summary>
    public interface IOperationHandler
    {
        object GetResponse();
    }

    /// <summary>
    /// The server end of a connection: answers each request its peers send.
    /// </summary>
    public interface IPeerListener
    {
        EOpRet OnRequest(NetPeer peer, object request, out object response);
    }

    /// <summary>
    /// A client's connection to a server listening in this process under an address. Answers and
    /// the messages the server pushes are queued and handed over by Service, which the owner calls
    /// once a frame on the main thread, so they arrive on a later frame, as over a network.
    /// </summary>
    public class NetPeer
    {
        private static Dictionary<string, IPeerListener> s_listeners = new Dictionary<string, IPeerListener>();

        private IPeerListener m_server;
        private Queue<Action> m_incoming = new Queue<Action>();

        /// <summary>
        /// What the server keeps for this connection (the account logged in on it).
        /// </summary>
        public object Session;

        public static void Listen(string strAddress, IPeerListener listener)
        {
            s_listeners[strAddress] = listener;
        }

        public bool IsConnected
        {
            get { return m_server != null; }
        }

        public bool Connect(string strAddress)
        {
            s_listeners.TryGetValue(strAddress, out m_server);
            return m_server != null;
        }

        public void Disconnect()
        {
            m_server = null;
            m_incoming.Clear();
        }

        /// <summary>
        /// Without a connection the answer is ET_Error with no response.
        /// </summary>
        public void Send(object request, Action<EOpRet, object> onResponse)
        {
            object response = null;
            EOpRet ret = m_server != null ? m_server.OnRequest(this, request, out response) : EOpRet.ET_Error;
            m_incoming.Enqueue(() => onResponse(ret, response));
        }

        /// <summary>
        /// Called by the server: the message reaches OnPush at the client's next Service.
        /// </summary>
        public void Push(object message)
        {
            m_incoming.Enqueue(() => OnPush(message));
        }

        protected virtual void OnPush(object message)
        {
        }

        /// <summary>
        /// Hands over what was queued before this call; what the handlers queue waits for the next.
        /// </summary>
        public void Service()
        {
            for (int i = m_incoming.Count; i > 0 && m_incoming.Count > 0; --i)
            {
                m_incoming.Dequeue()();
            }
        }
    }
}
