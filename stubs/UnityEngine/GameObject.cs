// Stand-in for the Unity engine's GameObject, Component and Behaviour (UnityEngine): objects that
// hold a Transform and components, with activation and component lookup by type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        readonly Transform m_transform;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.s_objects.Add(this);
            m_transform = new Transform();
            Attach(m_transform);
        }

        public int layer { get; set; }

        public Transform transform => m_transform;

        public GameObject gameObject => this;

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value) => m_activeSelf = value;

        // The component's field initializers run; Awake waits for the next frame pass.
        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(Transform))
            {
                throw new InvalidOperationException("A GameObject already has its Transform.");
            }
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            return component;
        }

        // The first component assignable to T (a base class or an interface finds a subclass).
        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found && IsAlive(c))
                {
                    return found;
                }
            }
            return default(T);
        }

        // Every live component assignable to T, in the order they were added.
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t && IsAlive(c))
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            EngineLoop.s_components.Add(component);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        protected Component()
        {
        }

        // Core state of a copy made without a constructor (see Object.Instantiate).
        internal virtual void InitComponentCore()
        {
        }

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject == null ? null : m_gameObject.transform;

        public override string name
        {
            get { return m_gameObject == null ? base.name : m_gameObject.name; }
            set
            {
                if (m_gameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    m_gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>() => m_gameObject == null ? default(T) : m_gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        internal override void InitComponentCore() => m_enabled = true;

        public bool enabled { get => m_enabled; set => m_enabled = value; }
    }
}
