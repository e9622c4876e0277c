// Stands in for UnityEngine.MonoBehaviour (script base: coroutines and Invoke) and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Hands coroutines and Invoke timers to the Coroutines scheduler; InvokeRepeating with a rate
    /// of zero or less fires only once here, where Unity rejects that rate.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_onEnabled, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopAllCoroutines() => Coroutines.Stop(this, null);

        public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.AddInvoke(this, methodName, time, repeatRate);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
    }
}
