// Stand-in for the XNA framework: the XNA 3.1 render state, vertex, render target and effect technique members
// the menu bar background's Direct3D path calls. Plain, as there is no GPU: states keep their values, a render
// target keeps its pixels, resolving and binding draw nothing.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum CullMode
    {
        None,
        CullClockwiseFace,
        CullCounterClockwiseFace
    }

    public class RenderState
    {
        public bool DepthBufferEnable { get; set; } = true;
        public bool AlphaBlendEnable { get; set; }
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public static readonly int SizeInBytes = 20;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };
    }

    public partial class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int elementCount, ResourceUsage usage)
            : this(graphicsDevice, elementCount * Marshal.SizeOf(vertexType), usage)
        {
        }
    }

    public partial class EffectTechniqueCollection
    {
        public int Count => techniques.Count;

        public EffectTechnique this[int index] => new List<EffectTechnique>(techniques.Values)[index];
    }

    public partial class GraphicsDevice
    {
        public RenderState RenderState { get; } = new RenderState();

        /// <summary>XNA 3.1: binds a render target to a slot (only slot 0 draws here).</summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) => SetRenderTarget(renderTarget);

        public void ResolveRenderTarget(int renderTargetIndex)
        {
        }
    }

    public partial class RenderTarget2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height, numberLevels > 1, format)
        {
        }

        /// <summary>XNA 3.1: the texture holding what was drawn into the target.</summary>
        public Texture2D GetTexture() => this;
    }

    public partial class Texture2D
    {
        /// <summary>Copies count elements of the rectangle (null: the whole texture), row by row, starting at startIndex.</summary>
        public void GetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount) where T : struct
        {
            Rectangle r = rect ?? Bounds;
            int pixel = BytesPerPixel(Format);
            byte[] bytes = new byte[r.Width * r.Height * pixel];
            for (int y = 0; y < r.Height; y++)
                Buffer.BlockCopy(_data, ((r.Y + y) * Width + r.X) * pixel, bytes, y * r.Width * pixel, r.Width * pixel);

            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                int size = Marshal.SizeOf<T>();
                Marshal.Copy(bytes, 0, handle.AddrOfPinnedObject() + startIndex * size, Math.Min(bytes.Length, elementCount * size));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
