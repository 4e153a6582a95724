// Stand-in for Unity's GameObject: components, tags and activation with Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject s_constructing;
        internal static readonly List<GameObject> s_all = new List<GameObject>();

        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] private string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true)
        {
            AddComponent(typeof(Transform));
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            s_all.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { return m_activeSelf && !m_destroyed && (m_transform == null || m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity reports an error for a tag that is not
        /// defined.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) PlayerLoop.ActivationChanged(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && m_transform != null)
            {
                return m_transform.GetType() == type ? m_transform : ReplaceTransform(type);
            }
            Component c = CreateComponent(type);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                PlayerLoop.Awaken(mb);
            }
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            GameObject previous = s_constructing;
            s_constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                s_constructing = previous;
            }
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is Transform t && m_transform == null) m_transform = t;
            if (c is MonoBehaviour mb) PlayerLoop.Register(mb);
            return c;
        }

        private Transform ReplaceTransform(Type type)
        {
            Transform old = m_transform;
            m_transform = null;
            Transform t = (Transform)CreateComponent(type);
            m_components.Remove(t);
            m_components[m_components.IndexOf(old)] = t;
            t.CopyFrom(old);
            old.m_destroyed = true;
            return t;
        }

        /// <summary>
        /// A tag that is not defined gives null here, while Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in s_all)
            {
                if (!go.m_destroyed && go.activeInHierarchy && go.m_tag == tag) return go;
            }
            return null;
        }
    }
}
