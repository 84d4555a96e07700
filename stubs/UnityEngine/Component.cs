// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle messages found by reflection, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's component lifecycle. Behaviour finds Awake, OnEnable, Start, Update,
    /// OnDisable and OnApplicationPause by reflection, and sends them as its GameObject goes live
    /// or its enabled flag changes. MonoBehaviour runs coroutines as a stack of enumerators that
    /// EngineLoop resumes each frame.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, OnDisable = 4, OnApplicationPause = 5;
        static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnApplicationPause" };
        static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();
        bool _enabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; Sync(); }
        }

        internal MethodInfo Method(int which)
        {
            var t = GetType();
            if (!cache.TryGetValue(t, out var ms))
            {
                ms = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    var args = i == OnApplicationPause ? new[] { typeof(bool) } : Type.EmptyTypes;
                    for (var b = t; b != null && ms[i] == null; b = b.BaseType)
                        ms[i] = b.GetMethod(names[i], BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
                }
                cache[t] = ms;
            }
            return ms[which];
        }

        internal object Send(int which, object arg = null)
        {
            var m = Method(which);
            if (m == null) return null;
            try { return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, which == OnApplicationPause ? new[] { arg } : null, null); }
            catch (Exception e) { Debug.LogError(e); return null; }
        }

        internal void Sync()
        {
            var go = gameObject;
            if (destroyed || go.inert) return;
            if (go.Live && !awoken) { awoken = true; Send(Awake); }
            bool want = _enabled && go.Live && !destroyed;
            if (want && !live) { live = true; Send(OnEnable); }
            else if (!want && live) { live = false; Send(OnDisable); }
            if (!go.Live && this is MonoBehaviour mb) mb.StopAllCoroutines();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = null;
            for (var t = GetType(); t != null && m == null; t = t.BaseType)
                foreach (var c in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (c.Name == methodName && c.GetParameters().Length <= 1) { m = c; break; }
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            // On an inactive or destroyed object this returns null without logging anything, while
            // Unity logs an error that the coroutine couldn't be started because the game object
            // is inactive.
            if (!gameObject.Live) return null;
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return Begin((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            // The IEnumerator overload gives the same silent null here, unlike Unity's logged
            // error.
            if (!gameObject.Live || destroyed) return null;
            var c = new Coroutine(this, routine, methodName);
            routines.Add(c);
            EngineLoop.routines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in routines.ToArray()) if (c.methodName == methodName) c.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in routines.ToArray()) if (c.root == routine) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in routines.ToArray()) c.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal readonly int startFrame = Time.frameCount;
        readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        internal object wait;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner; this.root = root; this.methodName = methodName;
            stack.Add(root);
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.timeD >= resumeAt - 1e-5;
                case WaitUntil w: return w.predicate();
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack[stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator e2) { stack.Add(e2); continue; }
                if (wait is Coroutine c && c.done) continue;
                if (wait is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
