/*
 * Maths helpers of the game.
 */
using System;

namespace osu.Helpers
{
    internal static partial class OsuMathHelper
    {
        /// <summary>
        /// The value, raised to min or lowered to max when it lies outside them.
        /// </summary>
        internal static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }
    }
}
