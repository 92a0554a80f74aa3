// Stand-in for Unity's AnimationCurve and Keyframe (Hermite between keys, clamped outside).
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        Keyframe[] k;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys { get => (Keyframe[])k.Clone(); set { k = (Keyframe[])value.Clone(); System.Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); } }

        /// <summary>
        /// This is unweighted Hermite only, while Unity also honours per-key tangent weights, which
        /// this stub's Keyframe lacks.
        /// </summary>
        public float Evaluate(float t)
        {
            if (k.Length == 0) return 0;
            if (t <= k[0].time) return k[0].value;
            int i = 1;
            while (i < k.Length && k[i].time < t) i++;
            if (i == k.Length) return k[i - 1].value;
            Keyframe a = k[i - 1], b = k[i];
            float d = b.time - a.time, s = (t - a.time) / d, s2 = s * s, s3 = s2 * s;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * d * a.outTangent
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * d * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
        }
    }
}
