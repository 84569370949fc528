// Stand-in for Unity's UnityEngine.Events (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
        public abstract int GetPersistentEventCount();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
        public override void RemoveAllListeners() { m_calls.Clear(); }
        public override int GetPersistentEventCount() => 0;
        public int listenerCount => m_calls.Count;

        public void Invoke()
        {
            foreach (UnityAction call in m_calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
        public override void RemoveAllListeners() { m_calls.Clear(); }
        public override int GetPersistentEventCount() => 0;
        public int listenerCount => m_calls.Count;

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_calls.ToArray()) call(arg0);
        }
    }
}
