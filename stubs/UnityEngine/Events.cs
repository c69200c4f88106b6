/*
 * Stand-in for Unity's UnityEngine.Events: the UnityAction delegates and the UnityEvent family.
 * Listeners are added and removed at run time (removal by delegate equality, as in Unity) and
 * Invoke calls the listeners present when it starts, in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_calls = new List<Delegate>();

        protected void AddCall(Delegate p_call)
        {
            m_calls.Add(p_call);
        }

        protected void RemoveCall(Delegate p_call)
        {
            m_calls.RemoveAll(c => c.Equals(p_call));
        }

        public void RemoveAllListeners()
        {
            m_calls.Clear();
        }

        /// <summary>The listeners to run now; a listener added or removed while they run changes the next Invoke only.</summary>
        protected Delegate[] Calls()
        {
            return m_calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction p_call)
        {
            AddCall(p_call);
        }

        public void RemoveListener(UnityAction p_call)
        {
            RemoveCall(p_call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> p_call)
        {
            AddCall(p_call);
        }

        public void RemoveListener(UnityAction<T0> p_call)
        {
            RemoveCall(p_call);
        }

        public void Invoke(T0 p_arg0)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(p_arg0);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> p_call)
        {
            AddCall(p_call);
        }

        public void RemoveListener(UnityAction<T0, T1> p_call)
        {
            RemoveCall(p_call);
        }

        public void Invoke(T0 p_arg0, T1 p_arg1)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1>)call)(p_arg0, p_arg1);
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> p_call)
        {
            AddCall(p_call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> p_call)
        {
            RemoveCall(p_call);
        }

        public void Invoke(T0 p_arg0, T1 p_arg1, T2 p_arg2)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1, T2>)call)(p_arg0, p_arg1, p_arg2);
            }
        }
    }
}
