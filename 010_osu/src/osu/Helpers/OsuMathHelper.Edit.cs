namespace osu.Helpers
{
    internal static partial class OsuMathHelper
    {
        /// <summary>
        /// A number that is neither infinite nor NaN.
        /// </summary>
        internal static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);
    }
}
