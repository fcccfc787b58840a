namespace osu.Helpers
{
    internal static partial class OsuMathHelper
    {
        /// <summary>
        /// The value the fraction t of the way from a to b.
        /// </summary>
        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

        internal static float ToRadians(float degrees) => degrees * (float)System.Math.PI / 180;
    }
}
