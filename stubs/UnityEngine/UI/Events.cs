// Stands in for UnityEngine.Events: UnityAction and UnityEvent (runtime listeners only).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events keep only runtime delegates. RemoveListener drops just the first match, while Unity
    /// removes every runtime listener with the same target and method.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
        public void RemoveAllListeners() { m_calls.Clear(); }
        public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
    }

    [System.Serializable]
    public abstract class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
        public void RemoveAllListeners() { m_calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in m_calls.ToArray()) c(arg0); }
    }
}
