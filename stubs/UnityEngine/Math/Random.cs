// Stand-in for UnityEngine.Random: one shared generator; Range(int,int) excludes max,
// Range(float,float) includes both ends.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object Gate = new object();
        private static System.Random rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (Gate)
            {
                if (minInclusive < maxExclusive)
                {
                    return minInclusive + (int)(rng.NextInt64((long)maxExclusive - minInclusive));
                }
                if (minInclusive == maxExclusive)
                {
                    return minInclusive;
                }
                // Reversed bounds give (max, min], as in Unity.
                return maxExclusive + 1 + (int)(rng.NextInt64((long)minInclusive - maxExclusive));
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            double t;
            lock (Gate)
            {
                t = rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1);
            }
            return (float)(minInclusive + (maxInclusive - (double)minInclusive) * t);
        }
    }
}
