using System;

namespace osu.Helpers
{
    /// <summary>
    /// The game's shared random numbers.
    /// </summary>
    internal static class RNG
    {
        private static readonly Random random = new Random();

        internal static int Next(int min, int max) => random.Next(min, max);

        internal static int Next(int max) => random.Next(max);

        internal static double NextDouble() => random.NextDouble();

        internal static float NextSingle() => (float)random.NextDouble();

        internal static float NextSingle(float min, float max) => min + NextSingle() * (max - min);
    }
}
