// Stand-in for the Unity engine: UnityEngine.Random, the engine's global random generator.
namespace UnityEngine
{
    /// <summary>
    /// One shared generator, as in Unity. InitState fixes the seed so that runs repeat;
    /// without it the seed comes from the clock.
    /// </summary>
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>A float in 0..1.</summary>
        public static float value => (float)rng.NextDouble();

        /// <summary>An int from minInclusive up to maxExclusive - 1; min itself when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
            if (minInclusive > maxExclusive) return rng.Next(maxExclusive + 1, minInclusive + 1);
            return minInclusive;
        }
    }
}
