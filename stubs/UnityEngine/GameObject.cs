// Stand-in for Unity's GameObject: components, active state (Awake/OnEnable/OnDisable), lookups, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool self = true, prefab;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            all.Add(this);
        }

        // Every object not destroyed and not part of a registered prefab (a snapshot).
        internal static IEnumerable<GameObject> AllLive
        {
            get { foreach (var g in all.ToArray()) if (!g.destroyed && !g.tr.root.go.prefab) yield return g; }
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept; Unity throws when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (tr.p is null ? !prefab : tr.p.go.activeInHierarchy);

        public void SetActive(bool v)
        {
            if (self == v) return;
            bool was = activeInHierarchy;
            self = v;
            Changed(was);
        }

        internal void Changed(bool was)
        {
            bool now = activeInHierarchy;
            if (!was && now) Activate();
            else if (was && !now) Deactivate();
        }

        // Awake (once) and OnEnable per behaviour, parents before children. Idempotent.
        internal void Activate()
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour m && !m.destroyed && activeInHierarchy) m.Wake();
            foreach (var k in tr.kids.ToArray())
                if (k.go.activeInHierarchy) k.go.Activate();
        }

        internal void Deactivate()
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour m) { m.Disable(); Host.StopAll(m); }
            foreach (var k in tr.kids.ToArray()) k.go.Deactivate();
        }

        internal void MakePrefab()
        {
            bool was = activeInHierarchy;
            prefab = true;
            Changed(was);
        }

        internal void Mark()
        {
            destroyed = true;
            foreach (var c in comps) c.destroyed = true;
            foreach (var k in tr.kids) k.go.Mark();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // A RectTransform replaces the Transform; behaviours get Awake/OnEnable at once when active.
        // The bare MonoBehaviour is refused with an error and null, as in Unity.
        public Component AddComponent(Type t)
        {
            if (t == typeof(MonoBehaviour))
            {
                Debug.LogError("AddComponent with MonoBehaviour is not allowed. Create a class that derives from MonoBehaviour and add it instead.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t == typeof(RectTransform) && !(tr is RectTransform)) tr.MoveTo(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy) m.Wake();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>() => Collect<T>(false, true, false);
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = Collect<T>(true, includeInactive, true);
            return l.Length > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, includeInactive, false);

        T[] Collect<T>(bool kids, bool inactive, bool one)
        {
            var l = new List<T>();
            Collect(l, kids, inactive, one);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool kids, bool inactive, bool one)
        {
            if (kids && !inactive && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T t) { l.Add(t); if (one) return; }
            if (kids) foreach (var k in tr.kids) { k.go.Collect(l, true, inactive, one); if (one && l.Count > 0) return; }
        }

        // Calls the method on every MonoBehaviour of an active object (disabled ones too, as Unity).
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            if (activeInHierarchy)
                foreach (var c in comps.ToArray())
                    if (c is MonoBehaviour m && !m.destroyed && MonoBehaviour.Find(m.GetType(), methodName).m != null) { got = true; m.Send(methodName, value); }
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Compares whole names only; Unity also reads a name containing '/' as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in AllLive) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
