// Stand-in for Unity's UnityEngine.Object: destroyed-aware null checks, Instantiate (hierarchy clone with
// reference remapping) and deferred Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] private string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj == null) return;
            PlayerLoop.QueueDestroy(obj, t);
        }

        /// <summary>
        /// This does nothing here, while in Unity it keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return (object)b == null || b.m_destroyed;
            if ((object)b == null) return a.m_destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }
}
