// Stand-in for the Unity engine's player loop (UnityEngine): the host calls EngineLoop.Step once a
// frame. It keeps the live objects, sends the message methods (Awake, Start, Update, ...) found by
// name through reflection, runs coroutines, destroys queued objects and loads a pending scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_messageCache =
            new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // One frame: Awake/Start, trigger events, Update, coroutines, LateUpdate, destroys, scene load.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;

            MonoBehaviour[] pending = Behaviours();
            foreach (MonoBehaviour b in pending)
            {
                // Awake waits for this frame pass, unlike Unity, which calls it as soon as an
                // active component is added or instantiated; no OnEnable follows it here, where
                // Unity would send one.
                if (!b.m_awoken && Runnable(b))
                {
                    b.m_awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (MonoBehaviour b in pending)
            {
                if (b.m_awoken && !b.m_started && Runnable(b) && b.enabled)
                {
                    b.m_started = true;
                    if (Call(b, "Start") is IEnumerator routine && Runnable(b))
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }

            // Triggers are handled once a frame, before Update, and no FixedUpdate is ever sent,
            // unlike Unity, which steps physics and its trigger messages in the fixed-time loop.
            Physics.ProcessTriggers();

            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_started && b.enabled && Runnable(b))
                {
                    Call(b, "Update");
                }
            }

            foreach (Coroutine c in s_coroutines.ToArray())
            {
                c.Tick();
            }
            s_coroutines.RemoveAll(c => c.Done);

            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_started && b.enabled && Runnable(b))
                {
                    Call(b, "LateUpdate");
                }
            }

            ProcessDestroyQueue();
            SceneManager.RunPendingLoad();
        }

        // Back to an empty world; registered scene builders stay.
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                DestroyNow(go);
            }
            s_objects.Clear();
            s_components.Clear();
            foreach (Coroutine c in s_coroutines)
            {
                c.Stop();
            }
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            SceneManager.ResetState();
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.ResetState();
            PlayerPrefs.ResetState();
            Gizmos.ResetState();
            Application.lastOpenedURL = null;
            Handheld.VibrateCount = 0;
            AudioSource.History.Clear();
            Physics.ResetState();
            Debug.Errors.Clear();
        }

        // Calls the message method on every behaviour of every active object.
        public static void SendMessageToAll(string method, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (Runnable(b))
                {
                    Call(b, method, args);
                }
            }
        }

        public static void DrawGizmos() => SendMessageToAll("OnDrawGizmos");

        public static List<GameObject> AllObjects() => s_objects.FindAll(go => Object.IsAlive(go));

        internal static MonoBehaviour[] Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in s_components)
            {
                if (c is MonoBehaviour b)
                {
                    list.Add(b);
                }
            }
            return list.ToArray();
        }

        internal static bool Runnable(Component c)
        {
            return Object.IsAlive(c) && Object.IsAlive(c.gameObject) && c.gameObject.activeInHierarchy;
        }

        // Finds the method by name on the type or its bases (any access; the most derived wins)
        // and calls it. Exceptions are logged, as Unity logs them, and the frame goes on.
        internal static object Call(MonoBehaviour target, string method, params object[] args)
        {
            if (args == null)
            {
                args = new object[0];
            }
            MethodInfo info = FindMessage(target.GetType(), method, args.Length);
            if (info == null)
            {
                return null;
            }
            try
            {
                return info.Invoke(target, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError("Exception in " + target.GetType().Name + "." + method + ": " + e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMessage(Type type, string method, int argCount)
        {
            if (!s_messageCache.TryGetValue(type, out Dictionary<string, MethodInfo[]> byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                s_messageCache[type] = byName;
            }
            if (!byName.TryGetValue(method, out MethodInfo[] byCount))
            {
                // byCount[n]: the most derived method of that name taking n parameters (0 or 1 here).
                byCount = new MethodInfo[3];
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo[] declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    foreach (MethodInfo m in declared)
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == method && n < byCount.Length && byCount[n] == null)
                        {
                            byCount[n] = m;
                        }
                    }
                }
                byName[method] = byCount;
            }
            if (argCount < byCount.Length && byCount[argCount] != null)
            {
                return byCount[argCount];
            }
            return byCount[0];
        }

        static void ProcessDestroyQueue()
        {
            Object[] queue = s_destroyQueue.ToArray();
            s_destroyQueue.Clear();
            foreach (Object o in queue)
            {
                DestroyNow(o);
            }
        }

        // Marks the object destroyed at once: a GameObject with its children and components.
        internal static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o))
            {
                return;
            }
            if (o is GameObject go)
            {
                go.transform.DetachFromParent();
                DestroyTree(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.m_destroyed = true;
                if (c.gameObject != null)
                {
                    c.gameObject.m_components.Remove(c);
                }
                s_components.Remove(c);
                StopCoroutinesOf(c);
            }
            else
            {
                o.m_destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            // No OnDisable or OnDestroy reaches the destroyed behaviours here, unlike Unity, which
            // calls OnDestroy on each one.
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
                s_components.Remove(c);
                StopCoroutinesOf(c);
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void StopCoroutinesOf(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
            }
        }
    }
}
