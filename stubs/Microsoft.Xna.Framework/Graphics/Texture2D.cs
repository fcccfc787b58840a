// Stand-in for the XNA framework: textures. Plain, as there is no GPU: a Texture2D keeps its pixels in
// memory (4 bytes each for SurfaceFormat.Color), so what is uploaded can be read back.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture : GraphicsResource
    {
        public SurfaceFormat Format { get; protected set; }
        public int LevelCount => 1;
    }

    public partial class Texture2D : Texture
    {
        private readonly byte[] _data;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(graphicsDevice, width, height, false, SurfaceFormat.Color)
        {
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap, SurfaceFormat format)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentOutOfRangeException(nameof(width), "A texture must be at least 1x1.");

            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            Format = format;
            _data = new byte[width * height * BytesPerPixel(format)];
        }

        public int Width { get; }
        public int Height { get; }
        public Rectangle Bounds => new Rectangle(0, 0, Width, Height);

        /// <summary>Copies dataLength bytes into the rectangle (null: the whole texture), row by row.</summary>
        public void SetDataPointerEXT(int level, Rectangle? rect, IntPtr data, int dataLength)
        {
            Rectangle r = rect ?? Bounds;
            int pixel = BytesPerPixel(Format);
            int rowBytes = r.Width * pixel;
            if (r.X < 0 || r.Y < 0 || r.Right > Width || r.Bottom > Height || dataLength < rowBytes * r.Height)
                throw new ArgumentException("The data does not fit the texture.");

            for (int y = 0; y < r.Height; y++)
                Marshal.Copy(data + y * rowBytes, _data, ((r.Y + y) * Width + r.X) * pixel, rowBytes);
        }

        public void SetData<T>(T[] data) where T : struct
        {
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                SetDataPointerEXT(0, null, handle.AddrOfPinnedObject(), data.Length * Marshal.SizeOf<T>());
            }
            finally
            {
                handle.Free();
            }
        }

        public void GetData<T>(T[] data) where T : struct
        {
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.Copy(_data, 0, handle.AddrOfPinnedObject(), Math.Min(_data.Length, data.Length * Marshal.SizeOf<T>()));
            }
            finally
            {
                handle.Free();
            }
        }

        private static int BytesPerPixel(SurfaceFormat format) => format switch
        {
            SurfaceFormat.Alpha8 => 1,
            SurfaceFormat.Bgr565 or SurfaceFormat.Bgra5551 or SurfaceFormat.Bgra4444 => 2,
            SurfaceFormat.Vector2 => 8,
            SurfaceFormat.Vector4 => 16,
            _ => 4,
        };
    }

    public partial class RenderTarget2D : Texture2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice, width, height)
        {
        }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, bool mipMap, SurfaceFormat format)
            : base(graphicsDevice, width, height, mipMap, format)
        {
        }
    }
}
