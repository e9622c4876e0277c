/*
 * Keeps a list of listeners in a single-argument Action. Starting from an empty delegate keeps
 * Invoke from being null, so calling Invoke(x) runs every listener in order, or nothing if none
 * were added.
 */
using System;

namespace Utils
{
    public class Event<TProc>
    {
        Action<TProc> m_action = delegate (TProc a) { };

        public Action<TProc> Invoke
        {
            get
            {
                return m_action;
            }
        }

        public void AddListener(Action<TProc> proc)
        {
            m_action += proc;
        }

        public void RemoveListener(Action<TProc> proc)
        {
            m_action -= proc;
        }
    }
}
