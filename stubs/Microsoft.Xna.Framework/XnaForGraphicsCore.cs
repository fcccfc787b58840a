// Stand-in for the XNA framework: ContentManager and ResourceContentManager, and SpriteEffects. Content is read by
// asset name (an image file under RootDirectory, or an object of a ResourceManager) and decoded to
// a Texture2D named after it; each asset is loaded once and kept until Unload. As the game's art is not part of the
// sources, an asset that cannot be found gives a blank placeholder, a 1x1 transparent texture.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : this(serviceProvider)
        {
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; }

        public string RootDirectory { get; set; } = string.Empty;

        private GraphicsDevice graphicsDevice => (ServiceProvider?.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService)?.GraphicsDevice;

        public virtual T Load<T>(string assetName)
        {
            if (loaded.TryGetValue(assetName, out object asset))
                return (T)asset;

            if (typeof(T) != typeof(Texture2D))
                throw new ContentLoadException($"Content of type {typeof(T).Name} cannot be read: {assetName}");

            Texture2D texture = readTexture(ReadAsset(assetName));
            texture.Name = assetName;
            loaded[assetName] = asset = texture;
            return (T)asset;
        }

        /// <summary>
        /// The asset's data: a Bitmap, the bytes of an image file, or null when there is none.
        /// </summary>
        protected virtual object ReadAsset(string assetName)
        {
            foreach (string extension in new[] { ".png", ".jpg", string.Empty })
            {
                string path = Path.Combine(RootDirectory, assetName + extension);
                if (File.Exists(path))
                    return File.ReadAllBytes(path);
            }

            return null;
        }

        private Texture2D readTexture(object data)
        {
            if (data is byte[] bytes && bytes.Length > 0)
            {
                using (MemoryStream stream = new MemoryStream(bytes))
                using (Bitmap bitmap = new Bitmap(stream))
                    return fromBitmap(bitmap);
            }

            if (data is Bitmap image)
                return fromBitmap(image);

            Texture2D placeholder = new Texture2D(graphicsDevice, 1, 1);
            placeholder.SetData(new byte[4]);
            return placeholder;
        }

        /// <summary>
        /// Copies the bitmap's pixels into a texture of SurfaceFormat.Color (R, G, B, A bytes).
        /// </summary>
        private Texture2D fromBitmap(Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            byte[] pixels = new byte[width * height * 4];

            BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            // 32bpp ARGB lies in memory as B, G, R, A.
            for (int i = 0; i < pixels.Length; i += 4)
            {
                byte b = pixels[i];
                pixels[i] = pixels[i + 2];
                pixels[i + 2] = b;
            }

            Texture2D texture = new Texture2D(graphicsDevice, width, height);
            texture.SetData(pixels);
            return texture;
        }

        public virtual void Unload()
        {
            foreach (object asset in loaded.Values)
                (asset as IDisposable)?.Dispose();
            loaded.Clear();
        }

        public void Dispose()
        {
            Unload();
        }
    }

    public class ResourceContentManager : ContentManager
    {
        private readonly ResourceManager resourceManager;

        public ResourceContentManager(IServiceProvider serviceProvider, ResourceManager resourceManager)
            : base(serviceProvider)
        {
            this.resourceManager = resourceManager;
        }

        protected override object ReadAsset(string assetName)
        {
            try
            {
                return resourceManager.GetObject(assetName);
            }
            catch (MissingManifestResourceException)
            {
                // The resources of this manager are not in the assembly at all.
                return null;
            }
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2
    }
}
