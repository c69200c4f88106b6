/*
 * Stand-in for Unity's UnityEngine.Events: the UnityAction delegates and the UnityEvent family.
 * Listeners are added and removed at run time (removal by delegate equality, as in Unity) and
 * Invoke calls the scene's persistent listeners, then those present when it starts, in the order
 * they were added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// A listener set in the scene, as the inspector's list: the named public method, with the
        /// argument (if any) converted to its parameter, on the target or else on the target's
        /// GameObject or one of its components.
        /// </summary>
        [Serializable]
        public class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName = "";
            public string m_Argument = "";

            internal void Invoke()
            {
                GameObject go = m_Target is Component ? ((Component)m_Target).gameObject : m_Target as GameObject;
                List<object> targets = new List<object> { m_Target };
                if (go != null)
                {
                    targets.Add(go);
                    targets.AddRange(go.GetComponents<Component>());
                }
                int count = m_Argument.Length > 0 ? 1 : 0;
                foreach (object target in targets)
                {
                    MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == m_MethodName && m.GetParameters().Length == count);
                    if (method != null)
                    {
                        Type type = count == 0 ? null : method.GetParameters()[0].ParameterType;
                        method.Invoke(target, count == 0 ? null : new[] { type.IsEnum ? Enum.Parse(type, m_Argument) : Convert.ChangeType(m_Argument, type, CultureInfo.InvariantCulture) });
                        return;
                    }
                }
                Debug.LogError("[Engine] No method " + m_MethodName + " on " + m_Target);
            }
        }

        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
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

        /// <summary>Runs the persistent listeners, then gives the run-time ones to run now; a listener added or removed while they run changes the next Invoke only.</summary>
        protected Delegate[] Calls()
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                call.Invoke();
            }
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
