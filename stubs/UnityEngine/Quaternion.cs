// Stand-in for Unity's Quaternion (Euler order Z, then X, then Y; left-handed like Unity).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only the members shown exist: Unity's Lerp, Angle and RotateTowards are missing, and so are
    /// the == and != operators that Unity compares with a tolerance.
    /// </summary>
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            if (axis.sqrMagnitude < 1e-12f) return identity;
            axis = axis.normalized;
            float h = angle * Mathf.Deg2Rad * .5f, s = MathF.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
        }

        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        // Angles in [0, 360) as Unity reports them.
        public Vector3 eulerAngles
        {
            get
            {
                double sx = 2.0 * (w * x - y * z), m10 = 2.0 * (x * y + w * z), m11 = 1 - 2.0 * (x * x + z * z), cx = Math.Sqrt(m10 * m10 + m11 * m11), ay, az = 0;
                if (cx > 1e-5)
                {
                    ay = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
                    az = Math.Atan2(m10, m11);
                }
                else ay = Math.Atan2(-2.0 * (x * z - w * y), 1 - 2.0 * (y * y + z * z));
                return new Vector3(Deg(Math.Atan2(sx, cx)), Deg(ay), Deg(az));
            }
            set => this = Euler(value);
        }
        static float Deg(double r) { float d = (float)(r * 180 / Math.PI % 360); return d < 0 ? d + 360 : d; }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized, b = to.normalized;
            float d = Vector3.Dot(a, b);
            if (d > .999999f) return identity;
            if (d < -.999999f)
            {
                var ax = Vector3.Cross(Vector3.right, a);
                return AngleAxis(180, ax.sqrMagnitude < 1e-6f ? Vector3.Cross(Vector3.up, a) : ax);
            }
            return AngleAxis(Vector3.Angle(a, b), Vector3.Cross(a, b));
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            // A zero forward vector silently gives identity here, while Unity also logs that the
            // look rotation viewing vector is zero.
            if (forward.sqrMagnitude < 1e-12f) return identity;
            var z = forward.normalized;
            var x = Vector3.Cross(upwards, z);
            if (x.sqrMagnitude < 1e-12f) return FromToRotation(Vector3.forward, z);
            x = x.normalized;
            var y = Vector3.Cross(z, x);
            // Rotation matrix with columns x, y, z to quaternion.
            float t = x.x + y.y + z.z, s;
            if (t > 0) { s = MathF.Sqrt(t + 1) * 2; return new Quaternion((y.z - z.y) / s, (z.x - x.z) / s, (x.y - y.x) / s, .25f * s); }
            if (x.x > y.y && x.x > z.z) { s = MathF.Sqrt(1 + x.x - y.y - z.z) * 2; return new Quaternion(.25f * s, (y.x + x.y) / s, (z.x + x.z) / s, (y.z - z.y) / s); }
            if (y.y > z.z) { s = MathF.Sqrt(1 + y.y - x.x - z.z) * 2; return new Quaternion((y.x + x.y) / s, .25f * s, (z.y + y.z) / s, (z.x - x.z) / s); }
            s = MathF.Sqrt(1 + z.z - x.x - y.y) * 2;
            return new Quaternion((z.x + x.z) / s, (z.y + y.z) / s, .25f * s, (x.y - y.x) / s);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float d = Dot(a, b);
            if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
            float wa = 1 - t, wb = t;
            if (d < .9995f)
            {
                float th = MathF.Acos(d), s = MathF.Sin(th);
                wa = MathF.Sin(wa * th) / s;
                wb = MathF.Sin(wb * th) / s;
            }
            var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            float m = MathF.Sqrt(Dot(q, q));
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
