// Stand-in for Unity's player loop: the frame loop, reset and quit that the console player and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();   // active and enabled, in enable order
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static List<(Object o, double at)> destroys = new List<(Object, double)>();
        static List<Action> next = new List<Action>();
        static List<Action> ui = new List<Action>();   // clicks, handled in the next frame's Update

        public static bool QuitRequested { get; internal set; }

        // Runs the action at the start of the next frame.
        public static void NextFrame(Action action) => next.Add(action);

        public static void Reset(string dataPath, string persistentDataPath)
        {
            foreach (var g in GameObject.all) g.Mark();
            GameObject.all.Clear();
            live.Clear(); starts.Clear(); routines.Clear(); destroys.Clear(); next.Clear(); ui.Clear();
            Resources.assets.Clear();
            Time.Reset();
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            if (!string.IsNullOrEmpty(persistentDataPath)) Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            QuitRequested = false;
            Input.ResetAll();
            Physics.ResetAll();
        }

        public static void Frame()
        {
            Time.Step();
            RunAll(ref next);
            Input.BeginFrame();
            for (int i = 0; i < starts.Count; i++)
            {
                var m = starts[i];
                m.pending = false;
                if (m.destroyed || !m.on || m.started) continue;
                m.started = true;
                if (m.Send("Start") is IEnumerator e) m.StartCoroutine(e);
            }
            starts.Clear();
            // FixedUpdate runs once per frame, and physics advances by Time.deltaTime, whenever
            // timeScale is above zero; Unity instead runs zero or more fixed steps per frame, each
            // of fixedDeltaTime.
            if (Time.timeScale > 0)
            {
                Phase("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            RunAll(ref ui);
            Phase("Update");
            foreach (var c in routines.ToArray())
                if (!c.done && c.frame != Time.frameCount && Ready(c)) Resume(c);
            routines.RemoveAll(c => c.done);
            Phase("LateUpdate");
            Destroys();
            Input.EndFrame();
        }

        // Frames for that much unscaled time; stops early once the game asked to quit.
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 30 - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void Quit()
        {
            foreach (var g in GameObject.AllLive)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour m && m.awoken) m.Send("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void RunAll(ref List<Action> queue)
        {
            var q = queue;
            queue = new List<Action>();
            foreach (var a in q)
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void Phase(string msg)
        {
            foreach (var m in live.ToArray()) if (m.on && m.started) m.Send(msg);
        }

        static void Destroys()
        {
            bool any = false;
            for (bool again = true; again;)
            {
                again = false;
                var l = destroys;
                destroys = new List<(Object, double)>();
                foreach (var d in l)
                    if (d.at <= Time.now + 1e-6) { Object.DestroyNow(d.o); again = any = true; }
                    else destroys.Add(d);
            }
            if (any) GameObject.all.RemoveAll(g => g.destroyed);
        }

        internal static void StopAll(MonoBehaviour m)
        {
            foreach (var c in routines) if (c.owner == (object)m) c.done = c.stopped = true;
        }

        static bool Ready(Coroutine c) => c.wait is WaitForSeconds ? Time.now >= c.until - 1e-6 : !(c.wait is Coroutine);

        // Steps until the coroutine yields; a finished one resumes the coroutine waiting on it.
        internal static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                c.frame = Time.frameCount;
                bool more;
                try { more = c.e.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (c.done) return;
                if (!more)
                {
                    c.done = true;
                    if (c.waiter != null && !c.waiter.done) Resume(c.waiter);
                    return;
                }
                var y = c.e.Current;
                if (y is IEnumerator ie) y = c.owner.StartCoroutine(ie);
                c.wait = y;
                if (y is Coroutine w)
                {
                    if (w.done && !w.stopped) continue;
                    w.waiter = c;
                }
                else if (y is WaitForSeconds s) c.until = Time.now + s.s;
                return;
            }
        }
    }
}
