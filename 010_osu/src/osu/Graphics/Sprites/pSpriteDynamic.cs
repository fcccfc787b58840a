using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Sprites
{
    /// <summary>
    /// A sprite whose picture comes from the web: it shows once downloaded (or at once from its cache file),
    /// scaled to fit MaxDimension when that is set.
    /// </summary>
    internal class pSpriteDynamic : pSprite
    {
        private readonly string url;
        private readonly string cachePath;
        private readonly int delay;
        private bool started;

        /// <summary>
        /// The longest side in field units once the picture is in; 0 keeps the picture's own size.
        /// </summary>
        internal float MaxDimension;

        internal event EventHandler OnTextureLoaded;

        internal pSpriteDynamic(string url, string cachePath, int delay, Vector2 position, float depth)
            : base(null, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, position, depth, true, Color.White)
        {
            this.url = url;
            this.cachePath = cachePath;
            this.delay = delay;
        }

        public override UpdateResult Update()
        {
            if (!started)
            {
                started = true;
                Task.Run(load);
            }
            return base.Update();
        }

        private async Task load()
        {
            byte[] data = null;
            try
            {
                if (cachePath != null && File.Exists(cachePath))
                    data = File.ReadAllBytes(cachePath);
                else if (!string.IsNullOrEmpty(url))
                {
                    await Task.Delay(delay);
                    using (WebClient client = new WebClient())
                        data = client.DownloadData(url);
                    if (cachePath != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(cachePath)));
                        File.WriteAllBytes(cachePath, data);
                    }
                }
            }
            catch (Exception)
            {
                data = null;
            }

            if (data == null)
                return;

            GameBase.Scheduler.Add(() =>
            {
                pTexture loaded = pTexture.FromBytes(data);
                if (loaded == null)
                    return;
                Texture = loaded;
                if (MaxDimension > 0)
                    CurrentScale = MaxDimension / Math.Max(loaded.Width, loaded.Height);
                OnTextureLoaded?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
