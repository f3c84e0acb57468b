// Part of the headless Unity engine stand-in for this project: UnityEvent and UnityAction, invoking their runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A parameterless callback.</summary>
    public delegate void UnityAction();

    /// <summary>A one-argument callback.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Base of the events; holds the runtime listeners.</summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>Removes every runtime listener.</summary>
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        protected void Remove(Delegate call)
        {
            int i = listeners.LastIndexOf(call);
            if (i >= 0)
            {
                listeners.RemoveAt(i);
            }
        }

        protected Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }
    }

    /// <summary>A parameterless event.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        /// <summary>Calls every listener registered when the call starts, in order.</summary>
        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    /// <summary>A one-argument event.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        /// <summary>Calls every listener registered when the call starts, in order.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
