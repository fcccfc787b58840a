/*
 * Abstract base that groups vertices of a struct type T into a list of vertex buffers, leaving
 * buffer creation to subclasses.
 */
using osu.Graphics.OpenGl;
using osu.Graphics.OpenGl.Buffers;
using System;
using System.Collections.Generic;

namespace osu.Graphics.Batches
{
    /// <summary>
    /// Provides methods for using vertex and index buffers.
    /// </summary>
    public abstract class VertexBatch<T> where T : struct, IEquatable<T>
    {
        internal List<VertexBuffer<T>> vertexBuffers;

        private int changeBeginIndex, changeEndIndex, currentVertexBuffer, currentVertex, lastVertex, size, fixedBufferAmount ;

        /// <summary>
        /// Each subclass decides which VertexBuffer&lt;T&gt; implementation a new buffer uses.
        /// </summary>
        protected abstract VertexBuffer<T> CreateVertexBuffer();
    }
}
