// Stand-in for Unity's Random (UnityEngine is not available here): real maths, only the members the project uses.

namespace UnityEngine
{
    // Backed by System.Random with a fixed default seed (0) so runs are repeatable.
    public static class Random
    {
        private static readonly System.Random s_Rng = new System.Random(0);

        // Uniform in [0, 1], both ends inclusive.
        public static float value => s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Max is exclusive; if min > max the result lies in (max, min]; if equal, min is returned.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)s_Rng.NextInt64(minInclusive, maxExclusive);
            if (minInclusive == maxExclusive) return minInclusive;
            return (int)(minInclusive - s_Rng.NextInt64(0, (long)minInclusive - maxExclusive));
        }
    }
}
