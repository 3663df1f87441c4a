// Stand-in for the host platform: a multicast delegate that does not keep its handlers' objects alive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace _3S.ElreVia.Utilities
{
    public sealed class WeakMulticastDelegate
    {
        private readonly List<KeyValuePair<WeakReference, MethodInfo>> _handlers = new List<KeyValuePair<WeakReference, MethodInfo>>();

        /// <summary>The list with the delegate's handlers added, those already in it left out.</summary>
        public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate list, Delegate value)
        {
            if (value == null)
                return list;
            if (list == null)
                list = new WeakMulticastDelegate();
            foreach (Delegate d in value.GetInvocationList())
                if (list.IndexOf(d) < 0)
                    list._handlers.Add(new KeyValuePair<WeakReference, MethodInfo>(d.Target == null ? null : new WeakReference(d.Target), d.Method));
            return list;
        }

        /// <summary>The list without the delegate's handlers; null once it is empty.</summary>
        public static WeakMulticastDelegate Remove(WeakMulticastDelegate list, Delegate value)
        {
            if (list == null || value == null)
                return list;
            foreach (Delegate d in value.GetInvocationList())
            {
                int i = list.IndexOf(d);
                if (i >= 0)
                    list._handlers.RemoveAt(i);
            }
            return list._handlers.Count == 0 ? null : list;
        }

        /// <summary>Calls every handler whose object is still alive with the arguments.</summary>
        public void Invoke(object[] args)
        {
            _handlers.RemoveAll(h => h.Key != null && !h.Key.IsAlive);
            foreach (KeyValuePair<WeakReference, MethodInfo> h in _handlers.ToArray())
            {
                object target = h.Key?.Target;
                if (h.Key == null || target != null)
                    h.Value.Invoke(target, args);
            }
        }

        private int IndexOf(Delegate d)
        {
            return _handlers.FindIndex(h => h.Value == d.Method && (h.Key == null ? d.Target == null : ReferenceEquals(h.Key.Target, d.Target)));
        }
    }
}
