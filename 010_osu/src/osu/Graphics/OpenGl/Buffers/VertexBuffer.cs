/*
 * A GL array buffer of a fixed number of vertices of type T, kept in Vertices as well. UpdateRange uploads
 * vertices [start, end) after they changed; DrawRange draws them through the shared quad element buffer,
 * whose indices the subclass maps vertices onto (ToElements, ToElementIndex). T's static Bind() points the
 * shader's attributes at the bound buffer.
 */
using System;
using System.Reflection;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.OpenGl.Buffers
{
    public abstract class VertexBuffer<T> : IDisposable where T : struct, IEquatable<T>
    {
        private static readonly int stride = BlittableValueType.StrideOf(default(T));
        private static readonly Action bindAttributes = (Action)Delegate.CreateDelegate(typeof(Action), typeof(T).GetMethod("Bind", BindingFlags.Public | BindingFlags.Static));

        public readonly T[] Vertices;
        private int vboId;

        protected VertexBuffer(int amountVertices, BufferUsageHint usage)
        {
            Vertices = new T[amountVertices];
            GL.GenBuffers(1, out vboId);
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, vboId);
            GL.BufferData(BufferTarget.ArrayBuffer, new IntPtr(amountVertices * stride), IntPtr.Zero, usage);
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }

        protected virtual int ToElements(int vertices) => vertices;

        protected virtual int ToElementIndex(int vertexIndex) => vertexIndex;

        protected abstract BeginMode Type { get; }

        public void UpdateRange(int startIndex, int endIndex)
        {
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, vboId);
            GL.BufferSubData(BufferTarget.ArrayBuffer, new IntPtr(startIndex * stride), new IntPtr((endIndex - startIndex) * stride), ref Vertices[startIndex]);
        }

        public void DrawRange(int startIndex, int endIndex)
        {
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, vboId);
            GlControl.BindBuffer(BufferTarget.ElementArrayBuffer, QuadIndexData.EboId);
            bindAttributes();
            GL.DrawElements((PrimitiveType)Type, ToElements(endIndex - startIndex), DrawElementsType.UnsignedShort, new IntPtr(ToElementIndex(startIndex) * sizeof(ushort)));
        }

        public void Unbind()
        {
            // Bind enabled the vertex type's attributes; 16 is the fewest a GL must have.
            for (int i = 0; i < 16; i++)
                GL.DisableVertexAttribArray(i);
            GlControl.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }

        public void Dispose()
        {
            if (vboId == 0)
                return;
            GL.DeleteBuffers(1, ref vboId);
            vboId = 0;
        }
    }
}
