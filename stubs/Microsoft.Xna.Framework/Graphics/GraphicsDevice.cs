// Stand-in for the XNA framework: GraphicsDevice. Plain, as a renderer is a device: it keeps its state
// (presentation parameters, viewport, blend state, render targets) and accepts draw calls, but no
// pixels are produced. Creating it reports the driver through FNALoggerEXT, as FNA does.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum GraphicsProfile
    {
        Reach,
        HiDef,
    }

    public enum SurfaceFormat
    {
        Color,
        Bgr565,
        Bgra5551,
        Bgra4444,
        Alpha8,
        Single,
        Vector2,
        Vector4,
    }

    public enum PrimitiveType
    {
        PointList,
        LineList,
        LineStrip,
        TriangleList,
        TriangleStrip,
        TriangleFan,
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; } = GraphicsDeviceManager.DefaultBackBufferWidth;
        public int BackBufferHeight { get; set; } = GraphicsDeviceManager.DefaultBackBufferHeight;
        public SurfaceFormat BackBufferFormat { get; set; } = SurfaceFormat.Color;
        public bool IsFullScreen { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }

        public Rectangle Bounds => new Rectangle(0, 0, BackBufferWidth, BackBufferHeight);
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinDepth;
        public float MaxDepth;

        public Viewport(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            MinDepth = 0f;
            MaxDepth = 1f;
        }

        public Viewport(Rectangle bounds) : this(bounds.X, bounds.Y, bounds.Width, bounds.Height)
        {
        }

        public Rectangle Bounds => new Rectangle(X, Y, Width, Height);
        public float AspectRatio => Height == 0 ? 0f : (float)Width / Height;
    }

    public class BlendState
    {
        public static readonly BlendState Opaque = new BlendState("BlendState.Opaque");
        public static readonly BlendState AlphaBlend = new BlendState("BlendState.AlphaBlend");
        public static readonly BlendState Additive = new BlendState("BlendState.Additive");
        public static readonly BlendState NonPremultiplied = new BlendState("BlendState.NonPremultiplied");

        public BlendState()
        {
        }

        private BlendState(string name) => Name = name;

        public string Name { get; set; }
    }

    public struct RenderTargetBinding
    {
        public RenderTargetBinding(RenderTarget2D renderTarget) => RenderTarget = renderTarget;

        public Texture RenderTarget { get; }

        public static implicit operator RenderTargetBinding(RenderTarget2D renderTarget) => new RenderTargetBinding(renderTarget);
    }

    public abstract class GraphicsResource : IDisposable
    {
        public GraphicsDevice GraphicsDevice { get; protected set; }
        public bool IsDisposed { get; private set; }
        public string Name { get; set; }
        public object Tag { get; set; }

        public event EventHandler<EventArgs> Disposing;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            Disposing?.Invoke(this, EventArgs.Empty);
            IsDisposed = true;
        }
    }

    public partial class GraphicsDevice : IDisposable
    {
        private RenderTargetBinding[] _renderTargets = Array.Empty<RenderTargetBinding>();

        public GraphicsDevice(GraphicsProfile graphicsProfile, PresentationParameters presentationParameters)
        {
            GraphicsProfile = graphicsProfile;
            PresentationParameters = presentationParameters;
            Viewport = new Viewport(presentationParameters.Bounds);

            FNALoggerEXT.LogInfo?.Invoke("FNA3D Driver: None (stand-in device)");
        }

        public GraphicsProfile GraphicsProfile { get; }
        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; set; }
        public BlendState BlendState { get; set; } = BlendState.Opaque;
        public bool IsDisposed { get; private set; }

        public event EventHandler<EventArgs> DeviceResetting;
        public event EventHandler<EventArgs> DeviceReset;
        public event EventHandler<EventArgs> Disposing;

        public void Clear(Color color)
        {
        }

        public void Present()
        {
        }

        public void Reset(PresentationParameters presentationParameters)
        {
            DeviceResetting?.Invoke(this, EventArgs.Empty);
            PresentationParameters = presentationParameters;
            Viewport = new Viewport(presentationParameters.Bounds);
            DeviceReset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Draws into the target from now on (null: the back buffer); the viewport covers it.</summary>
        public void SetRenderTarget(RenderTarget2D renderTarget)
        {
            _renderTargets = renderTarget == null ? Array.Empty<RenderTargetBinding>() : new[] { new RenderTargetBinding(renderTarget) };
            Viewport = new Viewport(renderTarget?.Bounds ?? PresentationParameters.Bounds);
        }

        public RenderTargetBinding[] GetRenderTargets() => (RenderTargetBinding[])_renderTargets.Clone();

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
            short[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
            short[] indexData, int indexOffset, int primitiveCount, VertexDeclaration vertexDeclaration) where T : struct
        {
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;

            Disposing?.Invoke(this, EventArgs.Empty);
            IsDisposed = true;
        }
    }
}
