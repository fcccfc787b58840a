/*
 * Comparisons of values that carry rounding: one value is definitely bigger than another only by more than
 * the acceptable difference.
 */
namespace osu.Helpers
{
    internal static class Precision
    {
        internal static bool DefinitelyBigger(double value1, double value2, double acceptableDifference) => value1 - acceptableDifference > value2;
    }
}
