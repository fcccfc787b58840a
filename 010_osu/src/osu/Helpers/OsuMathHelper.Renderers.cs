/*
 * A matrix as the sixteen floats GL loads, row by row (XNA's row vectors are GL's column-major order).
 */
using Microsoft.Xna.Framework;

namespace osu.Helpers
{
    internal static partial class OsuMathHelper
    {
        internal static float[] MatrixToFloats(Matrix m) => new[]
        {
            m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
            m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44
        };
    }
}
