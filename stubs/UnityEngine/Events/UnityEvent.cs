// Stand-in for Unity's core module (UnityEngine.Events): UnityAction and UnityEvent with runtime listeners and the
// persistent (serialized) calls a level wires.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Holds the listeners added at run time. They belong to this instance only: a clone gets its own empty list,
    /// as in Unity, where only persistent (serialized) calls are copied.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        internal void AddCall(Delegate call) => m_Calls.Add(call);

        internal void RemoveCall(Delegate call) => m_Calls.RemoveAll(c => c.Equals(call));

        /// <summary>A copy of the listeners: what is added or removed during an invoke counts from the next one.</summary>
        internal Delegate[] Calls() => m_Calls.ToArray();
    }

    /// <summary>A serialized call: a public method of the target with no argument, or with one bool argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public bool m_BoolArgument;

        internal void Invoke()
        {
            MethodInfo method = m_Target.GetType().GetMethod(m_MethodName, Type.EmptyTypes)
                ?? m_Target.GetType().GetMethod(m_MethodName, new[] { typeof(bool) });
            method.Invoke(m_Target, method.GetParameters().Length == 0 ? null : new object[] { m_BoolArgument });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        /// <summary>The persistent calls first, then the listeners added at run time.</summary>
        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls)
                call.Invoke();
            foreach (Delegate call in Calls())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
