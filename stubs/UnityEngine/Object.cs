// Stand-in for the Unity engine's Object (UnityEngine): the base of every engine object, with the
// destroyed-equals-null comparison, Instantiate (a deep copy of a GameObject tree), Destroy,
// DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static long s_nextId;

        internal long m_id;
        internal bool m_destroyed;
        string m_name;

        public Object() => InitCore();

        // Also used for copies made without running a constructor.
        internal void InitCore()
        {
            m_id = ++s_nextId;
            m_destroyed = false;
        }

        public virtual string name { get => m_name; set => m_name = value; }

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a);
            bool bAlive = IsAlive(b);
            // Here any two operands that are not alive are equal, so two distinct destroyed
            // objects compare equal. Unity compares them by instance id and finds them unequal.
            if (!aAlive || !bAlive)
            {
                return aAlive == bAlive;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // Reference identity, plus a destroyed object equals null; hash codes follow identity.
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (IsAlive(obj))
            {
                EngineLoop.s_destroyQueue.Add(obj);
            }
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component c)
            {
                go = c.gameObject;
            }
            if (!IsAlive(go))
            {
                return;
            }
            go.transform.root.gameObject.m_keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                foreach (GameObject go in EngineLoop.s_objects)
                {
                    if (IsAlive(go) && go.activeInHierarchy)
                    {
                        return go as T;
                    }
                }
                return null;
            }
            foreach (Component c in EngineLoop.s_components)
            {
                if (c is T found && EngineLoop.Runnable(c))
                {
                    return found;
                }
            }
            return null;
        }

        // Copies the GameObject of original (or original itself) with its children and components.
        public static T Instantiate<T>(T original) where T : Object
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component comp)
            {
                source = comp.gameObject;
            }
            if (source == null)
            {
                throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component[]> copies = new List<Component[]>();
            GameObject root = CloneTree(source, null, map, copies);
            root.name = source.name + "(Clone)";
            root.transform.SetWorld(source.transform.position, source.transform.rotation);
            foreach (Component[] pair in copies)
            {
                CopyFields(pair[0], pair[1], map);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<Component[]> copies)
        {
            GameObject go = new GameObject(source.name);
            go.layer = source.layer;
            go.m_activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.transform.localPosition = source.transform.localPosition;
                go.transform.localRotation = source.transform.localRotation;
            }
            foreach (Component c in source.m_components.ToArray())
            {
                if (c is Transform || !IsAlive(c))
                {
                    continue;
                }
                // The copy is made without running its constructor or field initializers, and
                // CopyFields then copies every instance field, private and non-serialized ones
                // included. Unity's Instantiate copies only serialized fields, and the others keep
                // their initial values.
                Component copy = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                copy.InitCore();
                copy.InitComponentCore();
                go.Attach(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
                map[c] = copy;
                copies.Add(new Component[] { c, copy });
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneTree(source.transform.GetChild(i).gameObject, go.transform, map, copies);
            }
            return go;
        }

        // Every field declared below the engine's core types, with references into the copied
        // tree re-pointed at the copy. Delegates are left empty, as Unity does not copy them.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = to.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType
                && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other reference, such as an instance of a plain serializable class, ends up
            // shared between the original and the copy here. Unity gives the copy its own instance
            // of such a serialized value.
            return value;
        }
    }
}
