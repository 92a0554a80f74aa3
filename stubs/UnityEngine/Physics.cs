// Stand-in for Unity's physics: box colliders, rigidbodies without collision response, enter messages and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has VelocityChange (2), which is missing here; any mode other than the three
    /// listed reaches the default case of AddForce and is added straight to velocity.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin { get { return o; } set { o = value; } }
        public Vector3 direction { get { return d; } set { d = value.normalized; } }
        public Vector3 GetPoint(float distance) { return o + d * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider != null ? collider.transform : null; } }
    }

    // What a collider's object is told about the other collider.
    public class Collision
    {
        /// <summary>
        /// Unity's Collision also carries contact points, impulse and relative velocity; this stub
        /// gives only the other collider, its body and its object.
        /// </summary>
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        internal Collision(Collider other) { collider = other; rigidbody = other.attachedRigidbody; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public class Collider : Component
    {
        static int lastId;
        internal int id = ++lastId;
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        // The nearest Rigidbody on this object or its parents.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
        internal virtual Bounds WorldBox() { return new Bounds(transform.position, Vector3.zero); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // World axis-aligned box around the oriented box (center and size scaled by lossyScale).
        internal override Bounds WorldBox()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion q = t.rotation;
            Vector3 h = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
            Vector3 c = t.position + q * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 a = q * Vector3.right, b = q * Vector3.up, f = q * Vector3.forward;
            Vector3 e = new Vector3(
                Math.Abs(a.x * h.x) + Math.Abs(b.x * h.y) + Math.Abs(f.x * h.z),
                Math.Abs(a.y * h.x) + Math.Abs(b.y * h.y) + Math.Abs(f.y * h.z),
                Math.Abs(a.z * h.x) + Math.Abs(b.z * h.y) + Math.Abs(f.z * h.z));
            return new Bounds(c, e * 2f);
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        [SerializeField] bool m_IsKinematic;
        public Vector3 centerOfMass;
        Vector3 vel, impulse, accel;

        // A kinematic body is moved only by its transform; it keeps no velocity.
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; if (value) vel = Vector3.zero; } }

        // Forces wait for the next physics step, as in Unity; kinematic bodies ignore them.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: accel += force * (1f / mass); break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: impulse += force * (1f / mass); break;
                default: impulse += force; break;
            }
        }

        // No rotation is simulated: only the linear part applies.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

        internal void Step(float dt)
        {
            if (!m_IsKinematic)
            {
                vel += impulse + (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                if (vel != Vector3.zero) transform.position += vel * dt;
            }
            impulse = accel = Vector3.zero;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~4;
        static HashSet<long> touching = new HashSet<long>();

        internal static void ResetAll() { touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in GameObject.AllLive)
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled) list.Add(c);
            return list;
        }

        // One step: move the bodies, then tell each pair of boxes that starts to overlap.
        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (GameObject go in GameObject.AllLive)
                if (go.activeInHierarchy) bodies.AddRange(go.GetComponents<Rigidbody>());
            foreach (Rigidbody r in bodies) r.Step(dt);

            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            var box = new Bounds[n];
            var rbs = new Rigidbody[n];
            for (int i = 0; i < n; i++) { box[i] = cols[i].WorldBox(); rbs[i] = cols[i].attachedRigidbody; }
            var now = new HashSet<long>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    if ((object)rbs[i] == null && (object)rbs[j] == null || (object)rbs[i] == rbs[j]) continue;
                    if (!Overlap(box[i], box[j])) continue;
                    int a = Math.Min(cols[i].id, cols[j].id), b = Math.Max(cols[i].id, cols[j].id);
                    long key = (long)a << 32 | (uint)b;
                    now.Add(key);
                    if (!touching.Contains(key)) enter.Add((cols[i], cols[j]));
                }
            touching = now;
            // Only enter messages are sent: Unity also sends OnCollisionStay, OnCollisionExit,
            // OnTriggerStay and OnTriggerExit, but here a pair that separates just drops out of
            // touching.
            foreach (var (a, b) in enter) { Tell(a, b); Tell(b, a); }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }

        // OnTriggerEnter if either is a trigger, else OnCollisionEnter; to the collider's object and its body's.
        static void Tell(Collider self, Collider other)
        {
            if (self == null || other == null) return;
            bool trigger = self.isTrigger || other.isTrigger;
            // OnCollisionEnter goes out even when both bodies are kinematic, whereas Unity sends
            // collision messages only when at least one of the rigidbodies is non-kinematic.
            string msg = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            object arg = trigger ? other : new Collision(other);
            GameObject go = self.gameObject;
            Rigidbody r = self.attachedRigidbody;
            go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            if (r != null && r.gameObject != go) r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray, out _, maxDistance, layerMask);
        }

        // Nearest enabled box (triggers too) on a layer in the mask; a box holding the origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                float t;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !Hit(c.WorldBox(), ray, out t) || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
            }
            return found;
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        static bool Hit(Bounds b, Ray r, out float t)
        {
            Vector3 o = r.origin, d = r.direction, lo = b.min, hi = b.max;
            t = 0;
            if (o.x >= lo.x && o.x <= hi.x && o.y >= lo.y && o.y <= hi.y && o.z >= lo.z && o.z <= hi.z) return false;
            float t0 = 0, t1 = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), l = Axis(lo, i), h = Axis(hi, i);
                if (Math.Abs(di) < 1e-9f) { if (oi < l || oi > h) return false; continue; }
                float a = (l - oi) / di, e = (h - oi) / di;
                if (a > e) { float s = a; a = e; e = s; }
                t0 = Math.Max(t0, a);
                t1 = Math.Min(t1, e);
                if (t0 > t1) return false;
            }
            t = t0;
            return true;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, while Unity reads them from the project's tag
        /// and layer settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Obstacle", "Tumble", "Player" };
        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }
    }
}
