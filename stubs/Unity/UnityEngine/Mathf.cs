// Stand-in for Unity's Mathf and Random (float math helpers; seeded random numbers).
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Clamp01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with a fixed 0 here, so each run repeats one sequence, while
        /// Unity seeds its generator differently each run.
        /// </summary>
        internal static System.Random s_random = new System.Random(0);

        // Both ends can come out.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (s_random.Next(0, 16777217) / 16777216f);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_random.Next(minInclusive, maxExclusive);
        }
    }
}
