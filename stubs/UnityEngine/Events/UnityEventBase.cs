// Part of the stand-in for the Unity engine: the listener list that the UnityEvents share. Listeners
// are called in the order added; one added or removed during an Invoke takes effect at the next.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            listeners.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected T[] Calls<T>() where T : Delegate
        {
            return listeners.Cast<T>().ToArray();
        }
    }
}
