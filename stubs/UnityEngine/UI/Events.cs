// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction), not the library itself.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Only listeners added by code; the runtime listeners are not copied by Instantiate.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal Delegate calls;

        public void RemoveAllListeners() { calls = null; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls = Delegate.Combine(calls, call); }
        public void RemoveListener(UnityAction call) { calls = Delegate.RemoveAll(calls, call); }
        public void Invoke() { ((UnityAction)calls)?.Invoke(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls = Delegate.Combine(calls, call); }
        public void RemoveListener(UnityAction<T0> call) { calls = Delegate.RemoveAll(calls, call); }
        public void Invoke(T0 arg0) { ((UnityAction<T0>)calls)?.Invoke(arg0); }
    }
}
