// Stand-in for Unity's Object: null-on-destroy identity, Instantiate (hierarchy clone) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>
        /// Does nothing here; Unity keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        // Destroyed at the end of the frame in which t scaled seconds have passed.
        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj)) Host.destroys.Add((obj, Time.now + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    if (g.activeInHierarchy) g.Deactivate();
                    g.tr.Unlink();
                    g.Mark();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m) { m.Disable(); Host.StopAll(m); }
                    c.go.comps.Remove(c);
                    c.destroyed = true;
                    break;
                default: o.destroyed = true; break;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        // A GameObject or a Component clones the whole GameObject (the matching component is
        // returned); any other object is copied shallowly.
        public static Object Instantiate(Object original)
        {
            if (original is GameObject g) return Clone(g, g);
            if (original is Component c) return Clone(c.go, c);
            // A shallow copy, so reference fields such as lists are shared with the original;
            // Unity clones through serialization, giving the copy its own serialized lists and
            // arrays.
            var o = (Object)original.MemberwiseClone();
            o.name = original.name + "(Clone)";
            return o;
        }

        static Object Clone(GameObject root, Object want)
        {
            var map = new Dictionary<Object, Object>();
            var r = Copy(root, map);
            r.name = root.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component oc && !(oc is Transform))
                    foreach (var f in Fields(oc.GetType())) f.SetValue(kv.Value, Remap(f.GetValue(oc), map));
            var res = map[want];
            r.self = false;
            // A registered prefab's clone is made active even if the prefab's own active flag is
            // off; Unity copies that flag, so an inactive prefab gives an inactive instance.
            r.SetActive(root.prefab || root.activeSelf);
            return res;
        }

        // Builds the clone hierarchy inert (root inactive, components added without messages).
        static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name, g.tr is RectTransform) { layer = g.layer, tag = g.tag };
            map[g] = c;
            map[g.tr] = c.tr;
            c.tr.CopyFrom(g.tr);
            c.self = g.activeSelf;
            foreach (var oc in g.comps)
            {
                if (oc is Transform) continue;
                var nc = (Component)Activator.CreateInstance(oc.GetType(), true);
                nc.go = c;
                if (oc is Behaviour ob) ((Behaviour)nc).en = ob.en;
                c.comps.Add(nc);
                map[oc] = nc;
            }
            foreach (var k in g.tr.kids) Copy(k.go, map).tr.Link(c.tr);
            return c;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case UnityEventBase e: return e.Clone(map);
                case Array a when a.Rank == 1:
                    var b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
                    return b;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                default: return v;
            }
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Serialized fields: public or [SerializeField], inherited too, not [NonSerialized]/readonly.
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var b = t; b != null && b != typeof(Object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        l.Add(f);
            return fieldCache[t] = l.ToArray();
        }
    }
}
