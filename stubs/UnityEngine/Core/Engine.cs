// Unity engine stand-in: the host's frame loop and the objects' life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static bool BuildingTemplate;
        static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        /// <summary>Every Debug.Log line and every exception a script threw (Unity logs them and goes on).</summary>
        public static Action<string> Log;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal class Invocation { public string Method; public float Due; public float Repeat; }

        public static void Step(float deltaTime = 1 / 60f)
        {
            Time.Advance(deltaTime);
            foreach (var mb in Behaviours(false))
            {
                if (mb._started || !Live(mb)) continue;
                mb._started = true;
                CallMessage(mb, "Start", null);
            }
            float dt = Time.deltaTime;
            // Unity caps catch-up with Time.maximumDeltaTime; here nothing does, so every fixed
            // step that fits runs: with timeScale 1, Step(0.5f) from fixedTime 0 gives 25
            // FixedUpdate rounds of 0.02.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var mb in Behaviours(true)) if (Live(mb)) CallMessage(mb, "FixedUpdate", null);
            }
            Time.deltaTime = dt;
            foreach (var mb in Behaviours(true)) if (Live(mb)) CallMessage(mb, "Update", null);
            foreach (var go in SceneObjects.ToArray())
                foreach (var c in go._components.ToArray())
                    if (!c._destroyed && c._awakened && go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled))
                        Guard(() => c.EngineFrame(dt));
            foreach (var mb in Behaviours(false))
            {
                if (mb._destroyed) continue;
                if (mb._go.activeInHierarchy)
                    foreach (var co in mb._coroutines.ToArray()) if (co.Ready) Guard(co.Advance);
                mb._coroutines.RemoveAll(c => c.Done);
                foreach (var inv in mb._invokes.ToArray())
                {
                    if (inv.Due > Time.time || mb._destroyed || !mb._invokes.Contains(inv)) continue;
                    if (inv.Repeat > 0) inv.Due += inv.Repeat; else mb._invokes.Remove(inv);
                    CallMessage(mb, inv.Method, null);
                }
            }
            foreach (var mb in Behaviours(true))
            {
                var anim = mb._go.GetComponent<Animator>();
                if (Live(mb) && anim != null && anim.enabled) CallMessage(mb, "OnAnimatorMove", null);
            }
            foreach (var mb in Behaviours(true)) if (Live(mb)) CallMessage(mb, "LateUpdate", null);
            var due = _destroys.Where(d => d.Value <= Time.time).ToList();
            foreach (var d in due) { _destroys.Remove(d); if (!d.Key._destroyed) DestroyNow(d.Key); }
        }

        public static void Run(float seconds, float deltaTime = 1 / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += deltaTime) Step(deltaTime);
        }

        public static void Reset()
        {
            while (SceneObjects.Count > 0)
            {
                var go = SceneObjects[0];
                if (!go._destroyed) DestroyNow(go.transform.root.gameObject);
                SceneObjects.Remove(go);
            }
            _destroys.Clear();
            Errors.Clear();
            Time.Reset();
        }

        static bool Live(MonoBehaviour mb) { return !mb._destroyed && mb._awakened && mb.enabled && mb._go.activeInHierarchy; }
        static List<MonoBehaviour> Behaviours(bool started)
        {
            var r = new List<MonoBehaviour>();
            foreach (var go in SceneObjects.ToArray())
                foreach (var c in go._components)
                    if (c is MonoBehaviour && (!started || ((MonoBehaviour)c)._started)) r.Add((MonoBehaviour)c);
            return r;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }
        static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Calls a script's message by name (any access, no or one parameter); false when it has none.</summary>
        internal static bool CallMessage(Component c, string name, object arg)
        {
            var type = c.GetType();
            var key = type.FullName + ":" + name;
            MethodInfo m;
            if (!_methods.TryGetValue(key, out m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                _methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var r = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                // Any message that returns an IEnumerator is started as a coroutine here, Update,
                // FixedUpdate and LateUpdate included, unlike Unity, which reports a script error
                // for those instead of running them as coroutines.
                if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static void Enter(Component c)
        {
            if (c._go.activeInHierarchy) Activate(c);
        }
        internal static void Activate(Component c)
        {
            if (c._destroyed) return;
            if (!c._awakened)
            {
                c._awakened = true;
                Guard(c.EngineAwake);
                if (c is MonoBehaviour) CallMessage(c, "Awake", null);
            }
            if (c is MonoBehaviour && ((Behaviour)c).enabled && !c._destroyed && c._go.activeInHierarchy) CallMessage(c, "OnEnable", null);
        }
        internal static void Deactivate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || !c._awakened || c._destroyed) return;
            foreach (var co in mb._coroutines) co.Done = true;
            if (mb.enabled) CallMessage(c, "OnDisable", null);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                var all = go.transform.CollectChildren<Transform>(true).Select(t => t.gameObject).ToList();
                foreach (var g in all) foreach (var c in g._components.ToArray()) Teardown(c);
                foreach (var g in all)
                {
                    foreach (var c in g._components) c._destroyed = true;
                    g._destroyed = true;
                    SceneObjects.Remove(g);
                }
                go.transform.DetachForDestroy();
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                Teardown(comp);
                comp._destroyed = true;
                comp._go._components.Remove(comp);
                return;
            }
            obj._destroyed = true;
        }

        static void Teardown(Component c)
        {
            if (c._destroyed) return;
            var mb = c as MonoBehaviour;
            if (c._awakened)
            {
                if (mb != null && mb.enabled && c._go.activeInHierarchy) CallMessage(c, "OnDisable", null);
                if (mb != null) CallMessage(c, "OnDestroy", null);
                Guard(c.EngineDestroyed);
            }
            if (mb != null) { mb._invokes.Clear(); foreach (var co in mb._coroutines) co.Done = true; }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // realtimeSinceStartup grows only by the dt given to Step, not by wall-clock time as
            // in Unity.
            realtimeSinceStartup += dt;
            // deltaTime is the step's dt times timeScale with no Time.maximumDeltaTime cap, so one
            // long step gives one equally long frame, unlike Unity.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = fixedTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
