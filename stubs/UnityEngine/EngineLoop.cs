// Stand-in for Unity's player loop: the host drives frames (Start, Update, coroutines, deferred destroys) and can reset the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    /// <summary>
    /// Advances the scene one frame per host call: Start for behaviours not yet started, then
    /// Update, then due coroutines, then the destroys queued during the frame. Reset wipes the
    /// scene and the static fields of script assemblies, which has no Unity counterpart.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> pending = new List<Object>();

        public static IEnumerable<GameObject> Objects => objects.FindAll(o => !o.destroyed);

        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.timeD += Time.deltaTime;
            Time.realD += step;
            Time.frameCount++;
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.live && !b.destroyed)
                {
                    b.started = true;
                    if (b.Send(Behaviour.Start) is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e);
                }
            // Update is the only per-frame message sent here; LateUpdate and FixedUpdate are never
            // called, unlike Unity.
            foreach (var b in behaviours.ToArray())
                if (b.started && b.live && !b.destroyed && b.Method(Behaviour.Update) != null) b.Send(Behaviour.Update);
            foreach (var c in routines.ToArray())
            {
                if (c.done || c.startFrame == Time.frameCount) continue;
                bool ready;
                try { ready = c.Ready(); }
                catch (Exception e) { Debug.LogError(e); c.Stop(); continue; }
                if (ready) c.Advance();
            }
            routines.RemoveAll(c => c.done);
            Input.EndFrame();
            for (int i = 0; i < pending.Count; i++) Kill(pending[i]);
            pending.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.gameObject.Live) b.Send(Behaviour.OnApplicationPause, paused);
        }

        internal static void Refresh(GameObject g)
        {
            if (g.inert || g.destroyed) return;
            foreach (var c in g.components.ToArray()) if (c is Behaviour b) b.Sync();
            foreach (var ch in g.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        /// <summary>
        /// Destroying sends OnDisable but never OnDestroy, which Unity sends to each destroyed
        /// script.
        /// </summary>
        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.asset) return;
                Disable(g);
                g.transform.Detach();
                Mark(g);
            }
            else if (o is Component c && !(c is Transform) && !c.gameObject.asset)
            {
                if (c is Behaviour b && b.live) { b.live = false; b.Send(Behaviour.OnDisable); }
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void Disable(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b && b.live && !b.destroyed) { b.live = false; b.Send(Behaviour.OnDisable); }
            foreach (var ch in g.transform.children.ToArray()) Disable(ch.gameObject);
        }

        static void Mark(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (var ch in g.transform.children) Mark(ch.gameObject);
        }

        // ConstructorInfo.Invoke is a no-op for an already initialized type, so the .cctor is called through emitted IL.
        static void RunTypeInitializer(Type t)
        {
            var dm = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
            var il = dm.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)dm.CreateDelegate(typeof(Action)))();
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) Mark(g);
            objects.Clear(); behaviours.Clear(); routines.Clear(); pending.Clear();
            Time.Reset(); Input.Reset(); Random.Reset(); Advertisement.Reset(); PlayerPrefs.Reset(); Resources.Reset();
            Application.lastOpenedURL = null;
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var n = asm.GetName().Name;
                if (asm.IsDynamic || n == "UnityEngine" || n.StartsWith("System") || n.StartsWith("xunit", StringComparison.OrdinalIgnoreCase) || n.StartsWith("Newtonsoft")) continue;
                if (!Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == "UnityEngine")) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null || t.ContainsGenericParameters) continue;
                    try
                    {
                        foreach (var f in t.GetFields(statics))
                            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
                        if (t.TypeInitializer != null) RunTypeInitializer(t);
                    }
                    catch { }
                }
            }
        }
    }
}
