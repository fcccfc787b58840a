/*
 * The game's own textures, looked up by name in the resource store (where a name's hyphens are
 * underscores) and kept once loaded. The high-resolution version (name_2x) is preferred and drawn
 * at half its pixel size. Missing art gives a blank placeholder, a 1x1 transparent texture.
 */
using System.Collections.Generic;
using osu.Graphics.Skinning;

namespace osu.Graphics
{
    internal static partial class TextureManager
    {
        private static readonly Dictionary<string, pTexture> loaded = new Dictionary<string, pTexture>();
        private static pTexture placeholder;

        internal static pTexture Load(string name, SkinSource source = SkinSource.All)
        {
            return find(name) ?? Placeholder;
        }

        /// <summary>
        /// Loads a texture that stays in memory for the whole run.
        /// </summary>
        internal static pTexture LoadPermanent(string name, SkinSource source = SkinSource.All)
        {
            return Load(name, source);
        }

        /// <summary>
        /// The frames of an animation (name-0, name-1, ...); without frames, the single texture of
        /// that name, or none when loadSingle is false.
        /// </summary>
        internal static pTexture[] LoadAll(string name, SkinSource source = SkinSource.All, bool loadSingle = true)
        {
            List<pTexture> frames = new List<pTexture>();
            pTexture frame;
            while ((frame = find(name + "-" + frames.Count)) != null)
                frames.Add(frame);

            if (frames.Count == 0 && loadSingle)
                frames.Add(Load(name, source));

            return frames.ToArray();
        }

        internal static pTexture Placeholder
        {
            get
            {
                if (placeholder == null)
                {
                    placeholder = new pTexture(1, 1);
                    placeholder.SetData(new byte[4]);
                }

                return placeholder;
            }
        }

        private static pTexture find(string name)
        {
            // Screens also load their art on background threads (the status overlay does).
            lock (loaded)
            {
                if (loaded.TryGetValue(name, out pTexture texture))
                    return texture;

                string key = name.Replace('-', '_');
                texture = pTexture.FromResourceStore(key + "_2x");
                if (texture != null)
                    texture.DpiScale = 2;
                else
                    texture = pTexture.FromResourceStore(key);

                if (texture != null)
                {
                    texture.AssetName = name;
                    loaded[name] = texture;
                }

                return texture;
            }
        }
    }
}
