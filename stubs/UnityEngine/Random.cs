// Stand-in for Unity's Random (seedable; Range(int, int) excludes max, Range(float, float) includes it).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random r = new System.Random();
        static int s;

        /// <summary>
        /// A seed gives a System.Random sequence, not the numbers Unity produces for the same seed.
        /// </summary>
        public static int seed { get => s; set { s = value; r = new System.Random(value); } }
        public static float value => (float)r.NextDouble();
        public static int Range(int min, int max) => max > min ? r.Next(min, max) : min;
        public static float Range(float min, float max) => Mathf.Clamp(min + value * (max - min), Mathf.Min(min, max), Mathf.Max(min, max));

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f);
                return v.normalized;
            }
        }
    }
}
