/*
 * Wraps a 32-bit BGRA Direct3D 11 texture and its shader resource view, and keeps a tightly packed
 * copy of the pixels (`pixelsBgra`) that mirrors what was last uploaded. The public factories
 * clamp the size to at least 1x1 and turn bitmaps or byte arrays into that packed layout. They
 * then go through the private constructor, which uploads the pixels. `SetData` and `SetRegion`
 * write into the copy first and then push the whole texture or the changed rectangle to the GPU.
 * `FromTexture2D` wraps an existing texture with no copy, so `Clone` has to read such a texture
 * back through a staging resource. `Dispose` releases the view, the texture and the copy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D11.Device;
using MapFlags = SharpDX.Direct3D11.MapFlags;

namespace osu.Graphics.DirectX11
{
    internal sealed class Dx11Texture : IDisposable
    {
        /// <summary>
        /// Every resource in this class is created on this device, and every update and readback
        /// goes through its immediate context.
        /// </summary>
        private readonly Device device;
        /// <summary>
        /// Holds 4 bytes per pixel, with rows exactly `Width * 4` bytes apart. It is null for
        /// wrapped textures until `SetData` or `SetRegion` allocates it.
        /// </summary>
        private byte[] pixelsBgra;

        public int Width { get; private set; }
        public int Height { get; private set; }

        internal Texture2D Texture { get; private set; }
        internal ShaderResourceView View { get; private set; }

        /// <summary>
        /// Only `FromTexture2D` uses this constructor; it sets `Texture` and `View` itself in an
        /// object initializer.
        /// </summary>
        private Dx11Texture(Device device)
        {
            this.device = device;
        }

        /// <summary>
        /// Stores the given array as the pixel copy without copying it, then creates the GPU
        /// texture from it.
        /// </summary>
        private Dx11Texture(Device device, int width, int height, byte[] pixelsBgra)
        {
            this.device = device;
            Width = width;
            Height = height;
            this.pixelsBgra = pixelsBgra;
            CreateGpuTexture(pixelsBgra);
        }

        /// <summary>
        /// Repacks a locked 32-bit bitmap row by row so stride padding is dropped. For example,
        /// width 3 with stride 16 copies 12 bytes from each row to offset `y * 12`. `data` must
        /// cover at least width x height 32-bit pixels.
        /// </summary>
        public static Dx11Texture FromBitmapData(Device device, BitmapData data, int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);

            byte[] pixels = new byte[width * height * 4];

            for (int y = 0; y < height; y++)
            {
                IntPtr src;

                // With a negative stride, rows go upward in memory from `Scan0`, and the same
                // address formula covers both signs.
                if (data.Stride >= 0)
                    src = new IntPtr(data.Scan0.ToInt64() + y * data.Stride);
                else
                    src = new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);

                Marshal.Copy(src, pixels, y * width * 4, width * 4);
            }

            return FromBgraBytes(device, pixels, width, height);
        }

        /// <summary>
        /// All bytes are zero, so under B8G8R8A8 every pixel starts as transparent black.
        /// </summary>
        public static Dx11Texture CreateEmpty(Device device, int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);

            return new Dx11Texture(device, width, height, new byte[width * height * 4]);
        }

        /// <summary>
        /// Input of the wrong length is tolerated. For a 2x2 texture, 16 bytes are expected: 10
        /// bytes of input leave the last 6 as zero, longer input is cut off, and null gives all
        /// zeros.
        /// </summary>
        public static Dx11Texture FromBgraBytes(Device device, byte[] data, int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);

            int expected = width * height * 4;
            byte[] pixels = new byte[expected];

            if (data != null)
                System.Buffer.BlockCopy(data, 0, pixels, 0, Math.Min(expected, data.Length));

            return new Dx11Texture(device, width, height, pixels);
        }

        /// <summary>
        /// Any format other than 32bppArgb is first drawn onto a temporary 32bppArgb bitmap. GDI+
        /// stores that format in memory as B, G, R, A, which matches the texture format. The
        /// `finally` block unlocks the bits and disposes only the temporary bitmap, never the
        /// caller's.
        /// </summary>
        public static Dx11Texture FromBitmap(Device device, Bitmap bitmap)
        {
            Bitmap converted = bitmap.PixelFormat == PixelFormat.Format32bppArgb
                ? bitmap
                : new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);

            if (!ReferenceEquals(converted, bitmap))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(converted))
                    g.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
            }

            BitmapData data = converted.LockBits(
                new Rectangle(0, 0, converted.Width, converted.Height),
                ImageLockMode.ReadOnly,
                PixelFormat.Format32bppArgb);

            try
            {
                return FromBitmapData(device, data, converted.Width, converted.Height);
            }
            finally
            {
                converted.UnlockBits(data);

                if (!ReferenceEquals(converted, bitmap))
                    converted.Dispose();
            }
        }

        /// <summary>
        /// Takes `texture` as its own, so disposing the wrapper also disposes it. The size comes
        /// from the arguments, not from the texture description. With no pixel copy, `Clone` has to
        /// read the texture back from the GPU.
        /// </summary>
        internal static Dx11Texture FromTexture2D(Device device, Texture2D texture, int width, int height)
        {
            if (device == null || texture == null)
                return null;

            return new Dx11Texture(device)
            {
                Texture = texture,
                View = new ShaderResourceView(device, texture),
                Width = Math.Max(1, width),
                Height = Math.Max(1, height),
                pixelsBgra = null
            };
        }

        /// <summary>
        /// Null data is ignored. A missing or wrong-sized copy is reallocated, which is what
        /// happens after `FromTexture2D`. If no GPU texture exists, one is created; otherwise the
        /// whole subresource is updated with a row pitch of `Width * 4`.
        /// </summary>
        public void SetData(byte[] data)
        {
            if (data == null)
                return;

            int expected = Width * Height * 4;
            if (pixelsBgra == null || pixelsBgra.Length != expected)
                pixelsBgra = new byte[expected];

            System.Buffer.BlockCopy(data, 0, pixelsBgra, 0, Math.Min(expected, data.Length));

            if (Texture == null || View == null)
            {
                CreateGpuTexture(pixelsBgra);
                return;
            }

            GCHandle handle = GCHandle.Alloc(pixelsBgra, GCHandleType.Pinned);

            try
            {
                SharpDX.DataBox box = new SharpDX.DataBox(
                    handle.AddrOfPinnedObject(),
                    Width * 4,
                    Width * Height * 4);

                device.ImmediateContext.UpdateSubresource(box, Texture, 0);
            }
            finally
            {
                handle.Free();
            }
        }
        /// <summary>
        /// Disposes any existing view and texture first, so each call replaces both. Default usage
        /// with no CPU access means later changes must go through `UpdateSubresource`.
        /// </summary>
        private void CreateGpuTexture(byte[] initialData)
        {
            View?.Dispose();
            Texture?.Dispose();

            Texture2DDescription desc = new Texture2DDescription
            {
                Width = Width,
                Height = Height,
                MipLevels = 1,
                ArraySize = 1,
                Format = Format.B8G8R8A8_UNorm,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            };

            if (initialData != null)
            {
                GCHandle handle = GCHandle.Alloc(initialData, GCHandleType.Pinned);

                try
                {
                    SharpDX.DataRectangle rect = new SharpDX.DataRectangle(handle.AddrOfPinnedObject(), Width * 4);
                    Texture = new Texture2D(device, desc, new[] { rect });
                }
                finally
                {
                    handle.Free();
                }
            }
            else
            {
                Texture = new Texture2D(device, desc);
            }

            View = new ShaderResourceView(device, Texture);
        }

        /// <summary>
        /// Source rows lie `width * 4` bytes apart starting at `startIndex`, and that spacing is
        /// kept even when the rectangle is clipped. Example: on a 10x10 texture with x = 8 and
        /// width = 5, `srcRowSize` is 20 and the clipped width is 2, so the first 8 bytes of each
        /// 20-byte row are copied.
        /// </summary>
        public void SetRegion(byte[] data, int startIndex, int x, int y, int width, int height)
        {
            if (data == null || width <= 0 || height <= 0)
                return;

            // A negative origin, or one at or past the edge, leaves the texture unchanged; only
            // the far edges are clipped.
            if (x < 0 || y < 0 || x >= Width || y >= Height)
                return;

            int srcRowSize = width * 4;
            width = Math.Min(width, Width - x);
            height = Math.Min(height, Height - y);

            // A newly allocated copy is all zeros outside the region. It only shows if the whole
            // texture is uploaded later.
            int full = Width * Height * 4;
            if (pixelsBgra == null || pixelsBgra.Length != full)
                pixelsBgra = new byte[full];

            int rowSize = width * 4;

            for (int row = 0; row < height; row++)
            {
                int src = startIndex + row * srcRowSize;
                int dst = ((y + row) * Width + x) * 4;

                // The first row whose source or destination would run past its array stops the
                // copy. The GPU update below still covers every clipped row, using whatever the
                // copy holds.
                if (src < 0 || src + rowSize > data.Length || dst + rowSize > pixelsBgra.Length)
                    break;

                System.Buffer.BlockCopy(data, src, pixelsBgra, dst, rowSize);
            }

            if (Texture == null || View == null)
            {
                CreateGpuTexture(pixelsBgra);
                return;
            }

            GCHandle handle = GCHandle.Alloc(pixelsBgra, GCHandleType.Pinned);

            try
            {
                // Points at pixel (x, y) inside the pinned full-size copy. Because the row pitch
                // stays `Width * 4`, the GPU steps through full-width rows; `Right` and `Bottom`
                // are exclusive.
                int offset = (y * Width + x) * 4;
                IntPtr basePtr = handle.AddrOfPinnedObject();
                IntPtr ptr = IntPtr.Size == 8
                    ? new IntPtr(basePtr.ToInt64() + offset)
                    : new IntPtr(basePtr.ToInt32() + offset);

                SharpDX.DataBox box = new SharpDX.DataBox(
                    ptr,
                    Width * 4,
                    Width * 4 * height);

                ResourceRegion region = new ResourceRegion
                {
                    Left = x,
                    Top = y,
                    Front = 0,
                    Right = x + width,
                    Bottom = y + height,
                    Back = 1
                };

                device.ImmediateContext.UpdateSubresource(box, Texture, 0, region);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Returns an independent texture with its own pixel copy. When a CPU copy exists it is
        /// duplicated by `FromBgraBytes`; otherwise the GPU texture is read back.
        /// </summary>
        internal Dx11Texture Clone()
        {
            if (device == null || Width <= 0 || Height <= 0)
                return null;

            if (pixelsBgra != null)
                return FromBgraBytes(device, pixelsBgra, Width, Height);

            if (Texture == null)
                return null;

            Texture2DDescription desc = Texture.Description;
            // The staging description is derived from the source texture so that size and format
            // match, as `CopyResource` requires, and CPU reads are allowed.
            desc.Usage = ResourceUsage.Staging;
            desc.BindFlags = BindFlags.None;
            desc.CpuAccessFlags = CpuAccessFlags.Read;
            desc.OptionFlags = ResourceOptionFlags.None;

            using (Texture2D staging = new Texture2D(device, desc))
            {
                device.ImmediateContext.CopyResource(Texture, staging);
                byte[] readback = new byte[Width * Height * 4];
                SharpDX.DataBox box = device.ImmediateContext.MapSubresource(
                    staging,
                    0,
                    MapMode.Read,
                    MapFlags.None);

                try
                {
                    // The mapped row pitch can exceed `Width * 4`, so each row is found by
                    // `RowPitch` and only its first `Width * 4` bytes are copied.
                    for (int y = 0; y < Height; y++)
                    {
                        IntPtr src = IntPtr.Size == 8
                            ? new IntPtr(box.DataPointer.ToInt64() + (y * box.RowPitch))
                            : new IntPtr(box.DataPointer.ToInt32() + (y * box.RowPitch));

                        Marshal.Copy(src, readback, y * Width * 4, Width * 4);
                    }
                }
                finally
                {
                    device.ImmediateContext.UnmapSubresource(staging, 0);
                }

                return FromBgraBytes(device, readback, Width, Height);
            }
        }

        /// <summary>
        /// The view is released before the texture it refers to. Both are set to null, so a second
        /// call does nothing.
        /// </summary>
        public void Dispose()
        {
            View?.Dispose();
            View = null;
            Texture?.Dispose();
            Texture = null;
            pixelsBgra = null;
        }
    }
}
