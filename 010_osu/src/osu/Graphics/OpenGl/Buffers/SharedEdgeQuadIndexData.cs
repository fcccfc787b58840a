/*
 * Keeps one shared ushort element buffer for a strip of quads, where neighbouring quads share an
 * edge of two vertices. Ensure recreates the id whenever it is zero or no longer a buffer.
 * Invalidate only forgets the id and size, and capacity only ever grows.
 */
using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.OpenGl.Buffers;

public static class SharedEdgeQuadIndexData
{
    public static int EboId;
    public static int MaxAmountIndices;

    public static void Invalidate()
    {
        EboId = 0;
        MaxAmountIndices = 0;
    }

    public static void Ensure()
    {
        if (EboId != 0 && GL.IsBuffer(EboId))
            return;

        GL.GenBuffers(1, out EboId);
        MaxAmountIndices = 0;
    }

    public static void EnsureCapacityForVertices(int vertexCount)
    {
        Ensure();

        // Each two neighbouring vertex pairs make one quad, so 8 vertices give 3 quads and 18
        // indices, while fewer than 4 vertices give none.
        int sectionCount = vertexCount / 2 - 1;
        if (sectionCount <= 0)
            return;

        int requiredIndices = sectionCount * 6;
        if (requiredIndices <= MaxAmountIndices)
            return;

        if (vertexCount > ushort.MaxValue + 1)
            throw new System.InvalidOperationException("SharedEdgeQuadVertexBuffer only supports ushort indices.");

        var data = new ushort[requiredIndices];
        ushort startingIndex = 0;
        // Quad k forms triangles (2k, 2k+1, 2k+2) and (2k+3, 2k+2, 2k+1), so the first quad is 0,
        // 1, 2, 3, 2, 1.
        for (int i = 0; i < requiredIndices; i += 6)
        {
            data[i+0] = startingIndex;
            data[i+1] = (ushort)(startingIndex + 1);
            data[i+2] = (ushort)(startingIndex + 2);
            data[i+3] = (ushort)(startingIndex + 3);
            data[i+4] = (ushort)(startingIndex + 2);
            data[i+5] = (ushort)(startingIndex + 1);
            startingIndex += 2;
        }

        GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, EboId);
        GL.BufferData(BufferTarget.ElementArrayBuffer, (System.IntPtr)(requiredIndices * 2), data, BufferUsageHint.StaticDraw);
        MaxAmountIndices = requiredIndices;
    }
}
