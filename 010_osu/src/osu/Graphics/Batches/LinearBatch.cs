/*
 * Vertex batch that also stores an OpenGL ES BeginMode as its primitive type.
 */
using osu.Graphics.OpenGl;
using osu.Graphics.OpenGl.Buffers;
using System;
using OpenTK;
using OpenTK.Graphics.ES20;

namespace osu.Graphics.Batches
{       
    public sealed class LinearBatch<T> : VertexBatch<T> where T : struct, IEquatable<T>
    {
        private BeginMode type;
    }
}
