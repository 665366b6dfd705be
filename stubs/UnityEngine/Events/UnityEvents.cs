// Stand-in for the Unity engine: UnityEvent / UnityAction (the saved calls read from a prefab, then the runtime listeners, in order).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A saved (persistent) call: a public method of the target object, called with no argument or with the
    /// argument field that matches its one parameter (bool, int, float, string, else the object).
    /// </summary>
    [Serializable]
    class PersistentCall
    {
        [SerializeField] Object m_Target;
        [SerializeField] string m_MethodName;
        [SerializeField] Object m_ObjectArgument;
        [SerializeField] int m_IntArgument;
        [SerializeField] float m_FloatArgument;
        [SerializeField] string m_StringArgument;
        [SerializeField] bool m_BoolArgument;

        internal void Invoke()
        {
            if (!m_Target) return;
            var m = m_Target.GetType().GetMethods().First(x => x.Name == m_MethodName && x.GetParameters().Length <= 1);
            var p = m.GetParameters();
            m.Invoke(m_Target, p.Length == 0 ? null : new[] { Argument(p[0].ParameterType) });
        }
        object Argument(Type t)
        {
            if (t == typeof(bool)) return m_BoolArgument;
            if (t == typeof(int)) return m_IntArgument;
            if (t == typeof(float)) return m_FloatArgument;
            if (t == typeof(string)) return m_StringArgument;
            return m_ObjectArgument;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Runtime listeners live outside the object's fields, so (as in Unity) an Instantiate clone starts without them.
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
        internal List<Delegate> calls { get { return s_Calls.GetValue(this, e => new List<Delegate>()); } }
        internal void Add(Delegate d) { calls.Add(d); }
        internal void Remove(Delegate d) { calls.RemoveAll(c => c.Equals(d)); }
        internal void InvokePersistent() { foreach (var c in m_PersistentCalls) c.Invoke(); }
        public void RemoveAllListeners() { calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in calls.ToArray()) c(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}
