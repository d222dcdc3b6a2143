// Stand-in for the Unity engine's MonoBehaviour and coroutines (UnityEngine): StartCoroutine,
// StopAllCoroutines, Coroutine, WaitForSeconds and AsyncOperation. The frame loop (EngineLoop)
// resumes the coroutines once per frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        internal override void InitComponentCore()
        {
            base.InitComponentCore();
            m_awoken = false;
            m_started = false;
        }

        // The first step runs inside this call.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                // A null routine throws ArgumentNullException here; Unity throws
                // NullReferenceException.
                throw new ArgumentNullException("routine");
            }
            if (!EngineLoop.Runnable(this))
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.s_coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        // Stops every coroutine of this behaviour, with the IEnumerators nested in them.
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_coroutines)
            {
                if (ReferenceEquals(c.m_owner, this))
                {
                    c.Stop();
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        readonly List<Coroutine> m_waiters = new List<Coroutine>();
        object m_waitFor;
        int m_yieldFrame;
        float m_waited;
        bool m_running;
        internal bool m_finished;
        internal bool m_stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal bool Done => m_finished || m_stopped;

        internal bool OwnerRunnable => EngineLoop.Runnable(m_owner);

        internal void Stop()
        {
            m_stopped = true;
            m_stack.Clear();
            m_waiters.Clear();
        }

        // Called by the coroutine pass: drops the coroutine when its owner is gone or inactive,
        // and resumes it when what it waits for is over.
        internal void Tick()
        {
            if (Done || m_running)
            {
                return;
            }
            if (!OwnerRunnable)
            {
                Stop();
                return;
            }
            if (Time.frameCount <= m_yieldFrame)
            {
                return;
            }
            if (m_waitFor is WaitForSeconds wait)
            {
                // A hair of slack so that, e.g., three frames of 0.1 s count as 0.3 s.
                m_waited += Time.deltaTime;
                if (m_waited < wait.m_seconds - 1e-5f)
                {
                    return;
                }
            }
            else if (m_waitFor is AsyncOperation operation)
            {
                if (!operation.isDone)
                {
                    return;
                }
            }
            else if (m_waitFor is Coroutine other)
            {
                if (!other.m_finished)
                {
                    return;
                }
            }
            Step();
        }

        // Runs until the next yield that has to wait; nested IEnumerators run at once.
        internal void Step()
        {
            if (Done || m_running)
            {
                return;
            }
            m_running = true;
            m_waitFor = null;
            try
            {
                while (!m_stopped)
                {
                    if (m_stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    IEnumerator top = m_stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                        Stop();
                        return;
                    }
                    if (m_stopped)
                    {
                        return;
                    }
                    if (!moved)
                    {
                        m_stack.Pop();
                        continue;
                    }
                    object yielded = top.Current;
                    if (yielded is IEnumerator nested)
                    {
                        m_stack.Push(nested);
                        continue;
                    }
                    if (yielded is Coroutine other)
                    {
                        if (other.m_finished)
                        {
                            continue;
                        }
                        other.m_waiters.Add(this);
                    }
                    m_waitFor = yielded;
                    m_yieldFrame = Time.frameCount;
                    m_waited = 0f;
                    return;
                }
            }
            finally
            {
                m_running = false;
            }
        }

        // Coroutines waiting on this one go on at once.
        void Finish()
        {
            m_finished = true;
            m_running = false;
            Coroutine[] waiters = m_waiters.ToArray();
            m_waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w.Done || !ReferenceEquals(w.m_waitFor, this))
                {
                    continue;
                }
                if (!w.OwnerRunnable)
                {
                    w.Stop();
                    continue;
                }
                w.Step();
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) => m_seconds = seconds;
    }

    public class AsyncOperation
    {
        /// <summary>
        /// This stub has only isDone, which the host sets. Unity's AsyncOperation also has
        /// progress, priority, allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }
}
