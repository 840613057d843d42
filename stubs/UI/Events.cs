// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction, runtime listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> m_Calls;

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
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction a in Calls<UnityAction>()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls<UnityAction<T0>>()) a(arg0); }
    }
}
