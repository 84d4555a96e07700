// Stand-in for Unity's UnityEngine.Object (no native side): names, instance ids, deferred Destroy, prefab Instantiate and Unity's "destroyed equals null" semantics.

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => id;

        public static void Destroy(Object o)
        {
            if ((object)o != null && !o.destroyed) EngineLoop.pending.Add(o);
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static GameObject Instantiate(GameObject original, Transform parent) => Prefab.Instantiate(original, parent);

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (bn) return a.destroyed;
            if (an) return b.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;
    }
}
