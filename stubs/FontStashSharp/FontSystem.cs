// Stand-in for the FontStashSharp library: FontSystem, the fonts added to it, their sized fonts and the glyph atlases
// that the host's texture manager holds. Glyph outlines are rasterised by the served StbTrueTypeSharp rasteriser.
using System.Collections.Generic;
using System.Drawing;
using FontStashSharp.Interfaces;
using FontStashSharp.Rasterizers.StbTrueTypeSharp;

namespace FontStashSharp
{
    public class FontSystem
    {
        private const int atlas_size = 1024;

        private readonly IFontLoader loader = new StbTrueTypeSharpLoader(new StbTrueTypeSharpSettings());
        private readonly Dictionary<float, DynamicSpriteFont> fonts = new Dictionary<float, DynamicSpriteFont>();

        private ITexture2DManager atlasManager;
        private object atlasTexture;
        private int atlasX, atlasY, atlasRowHeight;

        internal readonly List<IFontSource> Sources = new List<IFontSource>();

        public void AddFont(byte[] data) => Sources.Add(loader.Load(data));

        /// <summary>
        /// The fonts at the given pixel size, or null while no font has been added.
        /// </summary>
        public DynamicSpriteFont GetFont(float fontSize)
        {
            if (Sources.Count == 0)
                return null;

            if (!fonts.TryGetValue(fontSize, out DynamicSpriteFont font))
                fonts[fontSize] = font = new DynamicSpriteFont(this, fontSize);

            return font;
        }

        /// <summary>
        /// Drops the sized fonts and the atlases; the added fonts stay.
        /// </summary>
        public void Reset()
        {
            fonts.Clear();
            atlasManager = null;
            atlasTexture = null;
        }

        /// <summary>
        /// Places the glyph's bitmap in an atlas of the given texture manager, the first time it is drawn there.
        /// </summary>
        internal bool PlaceInAtlas(Glyph glyph, ITexture2DManager manager)
        {
            if (glyph.Texture != null && atlasManager == manager)
                return true;

            int width = glyph.X1 - glyph.X0, height = glyph.Y1 - glyph.Y0;
            if (width <= 0 || height <= 0 || width + 1 > atlas_size || height + 1 > atlas_size)
                return false;

            if (atlasManager != manager)
            {
                foreach (DynamicSpriteFont font in fonts.Values)
                    font.ForgetPlacements();
                atlasManager = manager;
                atlasTexture = null;
            }

            if (atlasX + width + 1 > atlas_size)
            {
                atlasX = 0;
                atlasY += atlasRowHeight;
                atlasRowHeight = 0;
            }

            if (atlasTexture == null || atlasY + height + 1 > atlas_size)
            {
                atlasTexture = manager.CreateTexture(atlas_size, atlas_size);
                atlasX = atlasY = atlasRowHeight = 0;
            }

            byte[] alpha = new byte[width * height];
            glyph.Source.RasterizeGlyphBitmap(glyph.Id, glyph.FontSize, alpha, 0, width, height, width);

            byte[] rgba = new byte[alpha.Length * 4];
            for (int i = 0; i < alpha.Length; i++)
            {
                rgba[i * 4] = rgba[i * 4 + 1] = rgba[i * 4 + 2] = 255;
                rgba[i * 4 + 3] = alpha[i];
            }

            glyph.Bounds = new Rectangle(atlasX, atlasY, width, height);
            glyph.Texture = atlasTexture;
            glyph.TextureSize = manager.GetTextureSize(atlasTexture);
            manager.SetTextureData(atlasTexture, glyph.Bounds, rgba);

            atlasX += width + 1;
            if (height + 1 > atlasRowHeight)
                atlasRowHeight = height + 1;

            return true;
        }
    }

    /// <summary>
    /// One glyph of one font source at one size: metrics in pixels relative to the pen on the baseline, and where it lies in an atlas once drawn.
    /// </summary>
    internal class Glyph
    {
        public IFontSource Source;
        public int Id;
        public float FontSize;
        public int Advance, X0, Y0, X1, Y1;
        public object Texture;
        public Point TextureSize;
        public Rectangle Bounds;
    }
}
