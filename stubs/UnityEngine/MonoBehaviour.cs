// Stand-in for Unity's MonoBehaviour: messages by reflection, lifecycle state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, pending, on;

        internal void Wake()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (en && !destroyed && go.activeInHierarchy) Enable();
        }

        internal void Enable()
        {
            if (on) return;
            on = true;
            Host.live.Add(this);
            if (!started && !pending) { pending = true; Host.starts.Add(this); }
            Send("OnEnable");
        }

        internal void Disable()
        {
            if (!on) return;
            on = false;
            Host.live.Remove(this);
            Send("OnDisable");
        }

        static readonly Dictionary<(Type, string), (MethodInfo m, bool arg)> cache = new Dictionary<(Type, string), (MethodInfo, bool)>();

        // The most derived method of that name (private or inherited) taking at most one argument.
        internal static (MethodInfo m, bool arg) Find(Type t, string n)
        {
            if (cache.TryGetValue((t, n), out var r)) return r;
            for (var b = t; r.m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                foreach (var x in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == n && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1) { r = (x, x.GetParameters().Length == 1); break; }
            return cache[(t, n)] = r;
        }

        // Calls a message; an exception is logged and the caller goes on, as in Unity.
        internal object Send(string n, object arg = null)
        {
            var (m, hasArg) = Find(GetType(), n);
            if (m == null) return null;
            try { return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, hasArg ? new[] { arg } : null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // Runs the first step at once; the coroutine belongs to this behaviour.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { e = routine, owner = this };
            Host.routines.Add(c);
            Host.Resume(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = routine.stopped = true; }
        public void StopAllCoroutines() => Host.StopAll(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float s;
        public WaitForSeconds(float seconds) { s = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator e;
        internal MonoBehaviour owner;
        internal bool done, stopped;
        internal object wait;
        internal double until;
        internal int frame;
        internal Coroutine waiter;
    }
}
