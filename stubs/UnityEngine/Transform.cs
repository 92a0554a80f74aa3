// Stand-in for Unity's Transform and RectTransform: hierarchy and local/world TRS math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the members shown exist: Unity's Translate, LookAt, TransformDirection and the
    /// local-to-world matrices are missing.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => p is null ? lp : p.TransformPoint(lp);
            set => lp = p is null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => p; set => SetParent(value); }
        public Transform root => p is null ? this : p.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        // A name or a path ("a/b") among the children, inactive ones too.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/')) if ((t = t.kids.Find(k => k.name == s)) is null) return null;
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        // worldPositionStays keeps world position, rotation and (approximately) scale.
        public void SetParent(Transform np, bool worldPositionStays)
        {
            if (ReferenceEquals(np, p)) return;
            for (var t = np; !(t is null); t = t.p)
                if (t == this) { Debug.LogError("Cannot make a transform a child of itself."); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            Unlink();
            if (!(np is null)) Link(np);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var s = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            go.Changed(was);
        }

        internal void Link(Transform np) { p = np; np.kids.Add(this); }
        internal void Unlink() { p?.kids.Remove(this); p = null; }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, whereas Unity reorders root objects within
            // the scene.
            if (p is null) return;
            p.kids.Remove(this);
            p.kids.Insert(Math.Clamp(index, 0, p.kids.Count), this);
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            v = lp + lr * Vector3.Scale(ls, v);
            return p is null ? v : p.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (!(p is null)) v = p.InverseTransformPoint(v);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // Local space, like Unity's Rotate(x, y, z).
        public void Rotate(float xAngle, float yAngle, float zAngle) => lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle);

        internal virtual void CopyFrom(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }

        // Puts n in this transform's place (AddComponent<RectTransform>).
        internal void MoveTo(Transform n)
        {
            n.go = go;
            n.CopyFrom(this);
            n.p = p;
            n.kids = kids;
            foreach (var k in kids) k.p = n;
            if (!(p is null)) p.kids[p.kids.IndexOf(this)] = n;
            go.comps[0] = n;
            go.tr = n;
            destroyed = true;
        }
    }

    // Plain stored layout state; anchoredPosition is the local position's x and y.
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// There is no anchorMin, and anchorMax is only stored, whereas in Unity the anchors place
        /// the rectangle inside the parent; here offsets and sizes are taken around the local
        /// position alone.
        /// </summary>
        public Vector2 anchorMax { get; set; } = new Vector2(.5f, .5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(.5f, .5f);
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var o = value - offsetMin; sizeDelta -= o; anchoredPosition += Vector2.Scale(o, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var o = value - offsetMax; sizeDelta += o; anchoredPosition += Vector2.Scale(o, pivot); }
        }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r) { anchorMax = r.anchorMax; sizeDelta = r.sizeDelta; pivot = r.pivot; }
        }
    }
}
