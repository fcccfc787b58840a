/*
 * Generates one GL element buffer id on first use of the type.
 */
using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.OpenGl;

public static class QuadIndexData
{
    public static readonly int EboId;
    public static int MaxAmountIndices;

    static QuadIndexData() { GL.GenBuffers(1, out EboId); }
}
