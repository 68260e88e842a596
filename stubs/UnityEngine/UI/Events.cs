// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only, no persistent
// (inspector) calls. The listener list is [NonSerialized] and made on first use, so Instantiate copies don't share it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] private List<TAction> m_Calls;

        public void AddListener(TAction call) => (m_Calls ??= new List<TAction>()).Add(call);
        public void RemoveListener(TAction call) => m_Calls?.Remove(call);
        public void RemoveAllListeners() => m_Calls?.Clear();
        // A listener added or removed while the event runs takes effect from the next Invoke.
        protected TAction[] Calls() => m_Calls == null ? Array.Empty<TAction>() : m_Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var call in Calls()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var call in Calls()) call(arg0); }
    }
}
