// Stand-in for Unity's UnityEvent family and UnityEditor's UnityEventTools (persistent listeners re-targeted on Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // A persistent (serialized) call: target, method and an optional fixed argument.
        sealed class Call { internal object target; internal MethodInfo method; internal bool fixedArg; internal object arg; }

        readonly List<Call> calls = new List<Call>();

        internal void AddPersistent(Delegate d, bool fixedArg, object arg) =>
            calls.Add(new Call { target = d.Target, method = d.Method, fixedArg = fixedArg, arg = arg });

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in calls)
                e.calls.Add(new Call { target = c.target is Object o && map.TryGetValue(o, out var n) ? n : c.target, method = c.method, fixedArg = c.fixedArg, arg = c.arg });
            return e;
        }

        // Persistent calls, skipped when their target is destroyed.
        protected void InvokeAll(object[] args)
        {
            foreach (var c in calls.ToArray())
            {
                if (c.target is Object o && !o) continue;
                var a = c.fixedArg ? new[] { c.arg } : c.method.GetParameters().Length == 0 ? null : args;
                c.method.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, a, null);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run, as this stub keeps no runtime listeners; Unity's Invoke also
        /// calls those added with AddListener.
        /// </summary>
        public void Invoke()
        {
            InvokeAll(null);
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
        }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call, false, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistent(call, false, null);
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => unityEvent.AddPersistent(call, true, argument);
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => unityEvent.AddPersistent(call, true, argument);
    }
}
