// Stands in for the Unity player loop: frames with a fixed step, messages by name, destroy queue, scenes, reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simulated player loop in which each Frame raises frameCount by one. Every frame is
    /// therefore a single 0.02-second fixed step, and FixedUpdate runs exactly once per Update,
    /// unlike Unity, where that count varies. Within a frame the order is Start for behaviours not
    /// yet started, then FixedUpdate, trigger physics, Update, coroutines, Invoke timers,
    /// LateUpdate, end-of-frame coroutines, and last the Destroy calls that have come due. Scenes
    /// are registered builder callbacks, and a load asked for during a frame runs after that frame,
    /// first destroying the roots not marked to be kept.
    /// </summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<(Object obj, double at)> s_destroy = new List<(Object, double)>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static string s_pendingScene;
        internal static bool s_inFrame;
        internal static double Now => Time.frameCount * (double)FixedStep;

        public static event Action Resetting;

        internal static IEnumerable<GameObject> Live() => s_objects.ToList().Where(g => !g.m_destroyed);
        /// <summary>Scene roots, in creation order (prefabs are not in the scene).</summary>
        public static List<GameObject> Roots => Live().Where(g => g.m_tr.m_parent == null && !g.m_prefab).ToList();

        /// <summary>Finds "Root/Child/Leaf" from a scene root, inactive objects too.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            var root = Roots.FirstOrDefault(g => g.name == parts[0]);
            if (root == null || parts.Length == 1) return root;
            return root.m_tr.Find(parts[1])?.gameObject;
        }

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        internal static void LoadScene(string name)
        {
            if (s_inFrame) { s_pendingScene = name; return; }
            foreach (var g in Roots.Where(g => !g.m_keep)) Kill(g);
            Application.loadedLevelName = name;
            if (s_scenes.TryGetValue(name, out var build)) build();
            else Debug.LogError("Scene '" + name + "' is not registered");
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Seconds(float s) { double end = Now + s - 1e-6; while (Now < end) Frame(); }

        public static void Frame()
        {
            s_inFrame = true;
            try { Step(); } finally { s_inFrame = false; }
            if (s_pendingScene != null) { var n = s_pendingScene; s_pendingScene = null; LoadScene(n); }
        }

        static void Step()
        {
            Time.frameCount++;
            Time.time = (float)Now;
            Time.deltaTime = FixedStep;
            foreach (var b in Behaviours().Where(b => !b.m_started)) { if (Runs(b)) Start(b); }
            Broadcast("FixedUpdate");
            Physics.Step();
            Broadcast("Update");
            Coroutines.Step(false);
            Coroutines.RunInvokes();
            Broadcast("LateUpdate");
            Coroutines.Step(true);
            foreach (var d in s_destroy.Where(d => d.at <= Now + 1e-6).ToList()) { s_destroy.Remove(d); if (d.obj) Kill(d.obj); }
        }

        static void Start(MonoBehaviour b)
        {
            b.m_started = true;
            if (Send(b, "Start") is System.Collections.IEnumerator e) b.StartCoroutine(e);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.m_comps.OfType<MonoBehaviour>()).ToList();
        static bool Runs(MonoBehaviour b) => !b.m_destroyed && b.m_enabled && b.m_awoken && b.m_go.activeInHierarchy;
        static void Broadcast(string msg) { foreach (var b in Behaviours()) if (Runs(b) && b.m_started) Send(b, msg); }

        /// <summary>Calls a message by name (public or private, inherited too); an exception is logged.</summary>
        internal static object Send(object target, string msg, object arg = null)
        {
            var m = Method(target.GetType(), msg, arg != null);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static MethodInfo Method(Type type, string name, bool withArg)
        {
            if (s_methods.TryGetValue((type, name + withArg), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
            return s_methods[(type, name + withArg)] = m;
        }

        // Awake once, then OnEnable if enabled: when the object becomes active or the component is added.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (!b.m_awoken) { b.m_awoken = true; Send(b, "Awake"); }
            if (b.m_enabled && !b.m_onEnabled && !b.m_destroyed && b.m_go.activeInHierarchy) { b.m_onEnabled = true; Send(b, "OnEnable"); }
        }

        internal static void Sleep(Component c)
        {
            if (c is MonoBehaviour b && b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable"); }
        }

        internal static void ActivateTree(GameObject g)
        {
            foreach (var c in g.m_comps.ToList()) if (g.activeInHierarchy) Wake(c);
            foreach (var t in g.m_tr.m_children.ToList()) ActivateTree(t.gameObject);
        }

        internal static void DeactivateTree(GameObject g)
        {
            foreach (var c in g.m_comps.ToList())
            {
                Sleep(c);
                if (c is MonoBehaviour b) Coroutines.Stop(b, null);
            }
            foreach (var t in g.m_tr.m_children.ToList()) if (t.gameObject.m_active) DeactivateTree(t.gameObject);
        }

        internal static void QueueDestroy(Object o, float t) => s_destroy.Add((o, Now + t));

        /// <summary>Destroys now: OnDisable and OnDestroy run, children go too, the object becomes fake null.</summary>
        internal static void Kill(Object o)
        {
            // A Transform given here is skipped without any message, while Unity logs an error
            // when asked to destroy a Transform.
            if (o.m_destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) DeactivateTree(g);
                g.m_tr.m_parent?.m_children.Remove(g.m_tr);
                g.m_tr.m_parent = null;
                KillTree(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                Sleep(c);
                Finish(c);
                c.m_go.m_comps.Remove(c);
            }
            else if (!(o is Transform)) o.m_destroyed = true;
        }

        static void KillTree(GameObject g)
        {
            foreach (var t in g.m_tr.m_children.ToList()) KillTree(t.gameObject);
            foreach (var c in g.m_comps.ToList()) Finish(c);
            g.m_destroyed = true;
            s_objects.Remove(g);
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.m_awoken) Send(b, "OnDestroy");
                Coroutines.Stop(b, null);
                Coroutines.CancelInvoke(b, null);
            }
            c.m_destroyed = true;
        }

        /// <summary>Destroys every object (no messages), clears coroutines, time, logs, and raises Resetting.</summary>
        public static void Reset()
        {
            foreach (var g in s_objects.ToList()) { foreach (var c in g.m_comps) c.m_destroyed = true; g.m_destroyed = true; }
            s_objects.Clear();
            s_destroy.Clear();
            s_pendingScene = null;
            s_inFrame = false;
            Coroutines.Clear();
            Physics.Clear();
            Time.frameCount = 0; Time.time = 0; Time.deltaTime = FixedStep;
            Debug.Records.Clear();
            Application.Clear();
            Resetting?.Invoke();
        }
    }
}
