// Stand-in for UnityEngine.Events' UnityAction and UnityEvent (the Unity engine is not available here): runtime listeners, called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so Instantiate does not copy them (as in Unity).
        [NonSerialized] private List<Delegate> m_Calls;
        private protected List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        private protected void Add(Delegate call) { if (call != null) Calls.Add(call); }
        private protected void Remove(Delegate call) => Calls.RemoveAll(d => d.Equals(call));
        private protected Delegate[] Snapshot() => Calls.ToArray();
        public void RemoveAllListeners() => Calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction call in Snapshot()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Snapshot()) call(arg0); }
    }
}
