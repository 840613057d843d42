// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction; persistent (asset-wired) calls, with a static int argument where the asset gives one, then runtime listeners, in order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A listener wired in a scene or prefab: a public method ("Type.Method") of a component on the target object.</summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        // A static argument given with the call in the asset (Unity's m_Arguments.m_IntArgument), for a method that takes one int.
        public int intArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> m_Calls;
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // As in Unity, the persistent (asset-wired) calls run before the runtime listeners.
        protected void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall p in m_PersistentCalls)
            {
                int dot = p.method.LastIndexOf('.');
                Component c = p.target == null ? null : p.target.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == p.method.Substring(0, dot) || x.GetType().FullName == p.method.Substring(0, dot));
                MethodInfo[] named = c == null ? new MethodInfo[0] : c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == p.method.Substring(dot + 1)).ToArray();
                MethodInfo m = named.FirstOrDefault(x => x.GetParameters().Length == args.Length)
                    ?? named.FirstOrDefault(x => args.Length == 0 && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(int));
                if (m == null) Debug.LogWarning("UnityEvent: no " + p.method + " on " + (p.target == null ? "null" : p.target.name));
                else m.Invoke(c, m.GetParameters().Length == args.Length ? args : new object[] { p.intArgument });
            }
        }

        protected void AddCall(Delegate call) { (m_Calls ?? (m_Calls = new List<Delegate>())).Add(call); }
        protected void RemoveCall(Delegate call) { m_Calls?.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { m_Calls?.Clear(); }

        // Invoke runs over a copy, so a listener added or removed meanwhile doesn't disturb the run.
        // As in Unity, a listener whose target object was destroyed is skipped.
        protected IEnumerable<T> Calls<T>() where T : Delegate
        {
            if (m_Calls == null) yield break;
            foreach (Delegate d in m_Calls.ToArray())
                if (!(d.Target is Object o) || o != null) yield return (T)d;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in Calls<UnityAction>()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> a in Calls<UnityAction<T0>>()) a(arg0); }
    }
}
