// Stands in for Unity's coroutine scheduler and Invoke timers, plus the yield instructions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines and Invoke timers against simulated time, Engine.Now, which is frameCount
    /// times FixedStep, so delays are counted in whole 0.02-second frames. Only nested
    /// IEnumerators, WaitForSeconds, WaitForEndOfFrame and other Coroutines are understood, and any
    /// other yielded value waits one frame. The 1e-6 slack lets a delay of 0.1 fire after exactly 5
    /// frames, even though the float values of 0.1 and 0.02 do not add up exactly.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done, m_endOfFrame;
        internal double m_wakeAt;
        internal Coroutine m_waitFor;
        internal int m_lastFrame = -1;
    }

    static class Coroutines
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();
        class Timer { public MonoBehaviour owner; public string method; public double at; public float rate; }
        static readonly List<Timer> s_timers = new List<Timer>();

        internal static Coroutine Start(MonoBehaviour b, IEnumerator e)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = b, m_routine = e };
            c.m_stack.Push(e);
            s_running.Add(c);
            Advance(c);   // the first step runs at once, as in Unity
            return c;
        }

        // Runs the routine until its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            c.m_lastFrame = Time.frameCount;
            c.m_endOfFrame = false;
            c.m_waitFor = null;
            while (!c.m_done)
            {
                if (c.m_stack.Count == 0) { c.m_done = true; break; }
                var e = c.m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (System.Exception ex) { Debug.LogException(ex); c.m_done = true; break; }
                if (!more) { c.m_stack.Pop(); continue; }
                switch (e.Current)
                {
                    case IEnumerator inner: c.m_stack.Push(inner); continue;
                    case WaitForSeconds w: c.m_wakeAt = Engine.Now + w.m_seconds - 1e-6; break;
                    case WaitForEndOfFrame _: c.m_endOfFrame = true; break;
                    case Coroutine other: c.m_waitFor = other; break;
                }
                break;
            }
            if (c.m_done) s_running.Remove(c);
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (var c in s_running.ToList())
            {
                if (c.m_done || c.m_owner.m_destroyed) { s_running.Remove(c); continue; }
                if (c.m_endOfFrame != endOfFrame || (!endOfFrame && c.m_lastFrame == Time.frameCount)) continue;
                if (c.m_waitFor != null && !c.m_waitFor.m_done) continue;
                if (c.m_wakeAt > Engine.Now) continue;
                Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour b, IEnumerator e)
        {
            foreach (var c in s_running.Where(c => c.m_owner == (object)b && (e == null || c.m_routine == e)).ToList()) { c.m_done = true; s_running.Remove(c); }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate) =>
            s_timers.Add(new Timer { owner = b, method = method, at = Engine.Now + time - 1e-6, rate = rate });
        internal static void CancelInvoke(MonoBehaviour b, string method) => s_timers.RemoveAll(t => t.owner == (object)b && (method == null || t.method == method));

        internal static void RunInvokes()
        {
            foreach (var t in s_timers.ToList())
            {
                if (t.at > Engine.Now || !s_timers.Contains(t)) continue;
                if (t.owner.m_destroyed) { s_timers.Remove(t); continue; }
                if (t.rate > 0) t.at += t.rate; else s_timers.Remove(t);
                Engine.Send(t.owner, t.method);
            }
        }

        internal static void Clear() { s_running.Clear(); s_timers.Clear(); }
    }
}
