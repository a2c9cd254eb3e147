// Stand-in for Unity's UnityEvent family: listeners added in code (and by scene builders), invoked in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_listeners = new List<Delegate>();

        public void RemoveAllListeners() { m_listeners.Clear(); }

        protected void Add(Delegate listener) { m_listeners.Add(listener); }

        protected void Remove(Delegate listener)
        {
            int index = m_listeners.FindLastIndex(l => Equals(l, listener));
            if (index >= 0) m_listeners.RemoveAt(index);
        }

        /// <summary>The listeners in order, without those whose target object has been destroyed.</summary>
        protected IEnumerable<T> Listeners<T>() where T : Delegate
        {
            return m_listeners.Where(l => !(l.Target is Object o) || o).ToList().Cast<T>();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in Listeners<UnityAction>()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners<UnityAction<T0>>()) a(arg0); }
    }

    /// <summary>
    /// This class is empty here, with no AddListener, RemoveListener or Invoke, all of which
    /// Unity's two-argument UnityEvent has.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
    }
}
