// Stand-in for Unity's UnityEngine.GameObject (no renderer): activity, components and the scene registry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds a GameObject's components and active flag. SetActive and AddComponent push each change
    /// to its Behaviours through Sync, so Awake and OnEnable run at once, as in Unity.
    /// GetComponentsInChildren walks depth first and skips inactive objects unless asked.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, inert;
        internal Prefab prefab;
        bool _active = true;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset, bool inert = false)
        {
            this.name = name;
            this.asset = asset;
            this.inert = asset || inert;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!asset) EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => !inert && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            EngineLoop.Refresh(this);
        }

        internal void SetActiveRaw(bool value) => _active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b)
            {
                if (!asset) EngineLoop.behaviours.Add(b);
                b.Sync();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool inc, List<T> list)
        {
            if (!inc && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (c is T t) list.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, inc, list);
        }
    }
}
