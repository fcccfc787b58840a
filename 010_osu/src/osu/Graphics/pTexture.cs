/*
 * One texture as the sprites use it: its size in pixels and the GL texture that holds its pixels.
 * Pixels come from image files or bytes (decoded through System.Drawing), from a raw BGRA buffer,
 * from the resource store, or from an XNA Texture2D; the GL upload happens on first draw. DpiScale
 * is how many texture pixels make one unit of the field (2 for @2x art, the window ratio for text
 * rendered at window resolution).
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics
{
    public partial class pTexture : IDisposable
    {
        internal TextureGl TextureGl;

        public int Width { get; }
        public int Height { get; }

        public float DpiScale = 1;

        /// <summary>
        /// True when the texture belongs to the sprite showing it, which then disposes it with itself;
        /// shared textures (caches, skins) leave it false.
        /// </summary>
        public bool Disposable;

        public bool TrackAccessTime;

        internal string AssetName;

        public bool IsDisposed { get; private set; }

        private static readonly ConditionalWeakTable<Texture2D, pTexture> fromTexture2D = new ConditionalWeakTable<Texture2D, pTexture>();

        public pTexture(int width, int height)
        {
            Width = width;
            Height = height;
            TextureGl = new TextureGl(width, height);
        }

        public static pTexture FromBytes(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            using (Bitmap bitmap = new Bitmap(stream))
                return FromImage(bitmap);
        }

        public static pTexture FromFile(string path)
        {
            return FromBytes(File.ReadAllBytes(path));
        }

        public static pTexture FromImage(Bitmap bitmap)
        {
            BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                return FromRawBytes(data.Scan0, bitmap.Width, bitmap.Height);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        /// <summary>
        /// Copies width x height pixels of 32-bit BGRA (the memory layout of a 32bpp ARGB bitmap).
        /// </summary>
        public static pTexture FromRawBytes(IntPtr data, int width, int height)
        {
            byte[] bytes = new byte[width * height * 4];
            Marshal.Copy(data, bytes, 0, bytes.Length);

            pTexture texture = new pTexture(width, height);
            texture.SetData(bytes);
            return texture;
        }

        /// <summary>
        /// Takes width x height pixels of 32-bit BGRA, or RGBA when bgra is false.
        /// </summary>
        public static pTexture FromRawBytes(byte[] data, int width, int height, bool bgra)
        {
            pTexture texture = new pTexture(width, height);
            texture.SetData(data, 0, bgra ? PixelFormat.Bgra : PixelFormat.Rgba);
            return texture;
        }

        /// <summary>
        /// The named image of the resource store, or null when it holds none by that name.
        /// </summary>
        public static pTexture FromResourceStore(string name)
        {
            switch (mellerio.ResourceStore.ResourceManager.GetObject(name))
            {
                case Bitmap bitmap:
                    return FromImage(bitmap);
                case byte[] bytes when bytes.Length > 0:
                    return FromBytes(bytes);
                default:
                    return null;
            }
        }

        /// <summary>
        /// An XNA texture is drawn through one pTexture made from its pixels the first time it is used.
        /// </summary>
        public static implicit operator pTexture(Texture2D texture)
        {
            return texture == null ? null : fromTexture2D.GetValue(texture, t =>
            {
                // Content the client ships no art for is a 1x1 placeholder; a pressed control's is sized.
                pTexture result = (t.Width * t.Height == 1 ? TextureManager.ControlPlaceholder(t.Name) : null) ?? FromTexture2D(t);
                t.Disposing += delegate { result.Dispose(); };
                return result;
            });
        }

        public static pTexture FromTexture2D(Texture2D texture)
        {
            byte[] bytes = new byte[texture.Width * texture.Height * 4];
            texture.GetData(bytes);

            pTexture result = new pTexture(texture.Width, texture.Height);
            result.SetData(bytes, 0, PixelFormat.Rgba);
            return result;
        }

        public void SetData(byte[] data, int level = 0, PixelFormat format = PixelFormat.Bgra)
        {
            TextureGl.SetData(data, level, format);
        }

        public void SetData(byte[] data, Rectangle region, int level, PixelFormat format)
        {
            TextureGl.SetData(data, region, level, format);
        }

        public void SetData(Color[] data)
        {
            byte[] bytes = new byte[data.Length * 4];
            for (int i = 0; i < data.Length; i++)
            {
                bytes[i * 4] = data[i].R;
                bytes[i * 4 + 1] = data[i].G;
                bytes[i * 4 + 2] = data[i].B;
                bytes[i * 4 + 3] = data[i].A;
            }

            SetData(bytes, 0, PixelFormat.Rgba);
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;

            IsDisposed = true;
            TextureGl.Dispose();
        }
    }
}
