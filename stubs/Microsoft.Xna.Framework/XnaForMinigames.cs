// Stand-in for the XNA framework: the XNA 3.1 render state, vertex, render target and effect technique members
// the menu bar background's and the model viewer's Direct3D paths call. Plain, as there is no GPU: states keep their
// values, a render target or a loaded texture keeps its pixels, resolving, binding and drawing draw nothing.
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

    public enum FillMode
    {
        Point,
        WireFrame,
        Solid
    }

    public enum CompareFunction
    {
        Never,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }

    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2,
        Stencil = 4
    }

    public enum TextureAddressMode
    {
        Wrap,
        Mirror,
        Clamp
    }

    public enum TextureFilter
    {
        None,
        Point,
        Linear
    }

    public partial class RenderState
    {
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public CompareFunction DepthBufferFunction { get; set; } = CompareFunction.LessEqual;
        public bool AlphaBlendEnable { get; set; }
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
        public FillMode FillMode { get; set; } = FillMode.Solid;
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
        public TextureFilter MagFilter { get; set; } = TextureFilter.Linear;
        public TextureFilter MinFilter { get; set; } = TextureFilter.Linear;
        public TextureFilter MipFilter { get; set; } = TextureFilter.Linear;
    }

    public class SamplerStateCollection
    {
        private readonly SamplerState[] states = { new SamplerState(), new SamplerState(), new SamplerState(), new SamplerState() };

        public SamplerState this[int index] => states[index];
    }

    public class EffectPool
    {
    }

    public partial class BasicEffect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool) : this(device)
        {
        }

        public bool LightingEnabled { get; set; }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }

        public static readonly int SizeInBytes = 16;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };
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

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }

        public static readonly int SizeInBytes = 32;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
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

        public SamplerStateCollection SamplerStates { get; } = new SamplerStateCollection();

        /// <summary>XNA 3.1: clears the chosen buffers (only the colour target keeps pixels here).</summary>
        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
            if ((options & ClearOptions.Target) != 0)
                Clear(color);
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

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
        /// <summary>XNA 3.1: loads a picture file into a texture.</summary>
        public static Texture2D FromFile(GraphicsDevice graphicsDevice, string filename)
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(filename))
            {
                Texture2D texture = new Texture2D(graphicsDevice, bitmap.Width, bitmap.Height);
                Color[] pixels = new Color[bitmap.Width * bitmap.Height];
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        System.Drawing.Color c = bitmap.GetPixel(x, y);
                        pixels[y * bitmap.Width + x] = new Color(c.R, c.G, c.B, c.A);
                    }
                texture.SetData(pixels);
                return texture;
            }
        }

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
