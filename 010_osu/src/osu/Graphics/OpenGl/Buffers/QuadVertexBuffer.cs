/*
 * Allocates vertex storage for a number of sprite quads, four vertices each, and makes sure the
 * shared quad element buffer in QuadIndexData holds enough indices for them. That buffer only
 * grows: a new, larger index list is uploaded only when this buffer needs more indices than any
 * earlier one. The overrides then map vertex counts and vertex positions onto that
 * six-indices-per-quad layout for drawing triangles.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.OpenGl.Buffers
{
    /// <summary>
    /// Vertex buffer for sprite quads.
    /// </summary>
    public sealed class QuadVertexBuffer<T> : VertexBuffer<T> where T : struct, IEquatable<T>
    {
        public QuadVertexBuffer(int amountQuads, BufferUsageHint usage)
            : base(amountQuads * 4, usage)
        {
            // Each quad is two triangles, so six indices; if the shared buffer already covers this
            // many, it is reused unchanged.
            int amountIndices = amountQuads * 6;
            if (amountIndices <= QuadIndexData.MaxAmountIndices)
                return;

            ushort[] indices = new ushort[amountIndices];
            ushort currentVertexIndex = 0;
            // For quad vertices v to v+3 the triangles are (v, v+1, v+3) and (v+2, v+3, v+1); the
            // second quad gives 4,5,7,6,7,5.
            for (ushort i = 0; i < amountIndices; i += 6)
            {
                indices[i] = currentVertexIndex;
                indices[i + 1] = (ushort)(currentVertexIndex + 1);
                indices[i + 2] = (ushort)(currentVertexIndex + 3);

                indices[i + 3] = (ushort)(currentVertexIndex + 2);
                indices[i + 4] = (ushort)(currentVertexIndex + 3);
                indices[i + 5] = (ushort)(currentVertexIndex + 1);

                currentVertexIndex += 4;
            }

            GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, QuadIndexData.EboId);
            GL.BufferData(BufferTarget.ElementArrayBuffer, new IntPtr(amountIndices * sizeof(ushort)),
                          indices, BufferUsageHint.StaticDraw);

            // Recording the new size lets later, smaller buffers skip the rebuild.
            QuadIndexData.MaxAmountIndices = amountIndices;
        }

        protected override int ToElements(int vertices)
        {
            // Four vertices need six indices, so 8 vertices (two quads) give 12 elements.
            return 3 * vertices / 2;
        }

        protected override int ToElementIndex(int verticexIndex)
        {
            return 3 * verticexIndex / 2; // Math equivalent of floor(6 * verticexIndex / 4)
        }

        protected override BeginMode Type
        {
            get { return BeginMode.Triangles; }
        }
    }
}
