// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction); the engine is not available here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Holds only listeners added at run time; Unity's UnityEvent also invokes persistent listeners
    /// serialized with the object.
    /// </summary>
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() { calls.Clear(); }

        protected void Add(Delegate d) { if (d != null) calls.Add(d); }

        protected void Remove(Delegate d)
        {
            int i = calls.LastIndexOf(d);
            if (i >= 0) calls.RemoveAt(i);
        }

        protected void Call(Action<Delegate> invoke)
        {
            foreach (Delegate d in calls.ToArray())
            {
                try { invoke(d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Call(d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Call(d => ((UnityAction<T0>)d)(arg0)); }
    }
}
