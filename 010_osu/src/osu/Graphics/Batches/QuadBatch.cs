/*
 * Collects the corners of quads (four vertices each, in drawing order) and draws them as GL quads
 * with the texture that is bound; ResetCounters starts a new set.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;

namespace osu.Graphics.Batches
{
    public sealed class QuadBatch<T> where T : struct, IEquatable<T>
    {
        private readonly List<T> vertices;

        /// <param name="size">The number of quads to make room for.</param>
        /// <param name="fixedBufferAmount">The number of buffers a batch cycles through; quads drawn
        /// straight from memory need none.</param>
        public QuadBatch(int size, int fixedBufferAmount)
        {
            vertices = new List<T>(size * 4);
        }

        public void Add(T vertex)
        {
            vertices.Add(vertex);
        }

        public void ResetCounters()
        {
            vertices.Clear();
        }

        public void Draw()
        {
            if (vertices.Count == 0 || !(vertices is List<TexturedVertex2d> textured))
                return;

            GlControl.Texturing = true;
            GL.Begin(PrimitiveType.Quads);
            foreach (TexturedVertex2d vertex in textured)
            {
                GL.Color4(vertex.Colour.R, vertex.Colour.G, vertex.Colour.B, vertex.Colour.A);
                GL.TexCoord2(vertex.TexturePosition.X, vertex.TexturePosition.Y);
                GL.Vertex2(vertex.Position.X, vertex.Position.Y);
            }
            GL.End();

            vertices.Clear();
        }
    }
}
