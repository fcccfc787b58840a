/*
 * Reserves one OpenGL ES buffer name when the class is first used and shares it as EboId.
 */
using OpenTK.Graphics.ES20;

namespace osu.Graphics.OpenGl.Buffers
{
    internal static class QuadIndexData
    {
        public static readonly int EboId;
        public static int MaxAmountIndices;

        static QuadIndexData()
        {
            GL.GenBuffers(1, out EboId);
        }
    }
}
