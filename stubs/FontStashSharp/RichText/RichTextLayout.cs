// Stand-in for the FontStashSharp library: RichTextLayout, a block of text laid out in a font and drawn as glyph quads
// through the host's renderer. Text is taken as it is (no commands).
using System.Collections.Generic;
using System.Numerics;
using FontStashSharp.Interfaces;

namespace FontStashSharp.RichText
{
    public enum TextHorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public class RichTextLayout
    {
        public DynamicSpriteFont Font { get; set; }
        public string Text { get; set; }
        public bool SupportsCommands { get; set; }
        public bool CalculateGlyphs { get; set; }

        /// <summary>
        /// Lines wrap before a word that would pass this width.
        /// </summary>
        public int? Width { get; set; }

        /// <summary>
        /// Lines below this height are not drawn.
        /// </summary>
        public int? Height { get; set; }

        /// <summary>
        /// Draws the text so that <paramref name="origin"/> (in unscaled text pixels) lands on <paramref name="position"/>.
        /// </summary>
        public void Draw(IFontStashRenderer2 renderer, Vector2 position, FSColor color, Vector2? scale = null, Vector2? origin = null,
            TextHorizontalAlignment horizontalAlignment = TextHorizontalAlignment.Left)
        {
            Vector2 s = scale ?? Vector2.One;
            Vector2 o = origin ?? Vector2.Zero;
            List<DynamicSpriteFont.Line> lines = Font.Layout(Text ?? string.Empty, Width);

            float blockWidth = Width ?? 0;
            if (Width == null)
                foreach (DynamicSpriteFont.Line line in lines)
                    blockWidth = System.Math.Max(blockWidth, line.Width);

            for (int l = 0; l < lines.Count; l++)
            {
                float top = l * Font.LineHeight;
                if (Height != null && top + Font.LineHeight > Height)
                    break;

                float left = horizontalAlignment switch
                {
                    TextHorizontalAlignment.Center => (blockWidth - lines[l].Width) / 2,
                    TextHorizontalAlignment.Right => blockWidth - lines[l].Width,
                    _ => 0
                };

                foreach ((Glyph glyph, float x) in lines[l].Glyphs)
                {
                    if (!Font.PlaceInAtlas(glyph, renderer.TextureManager))
                        continue;

                    Vector2 topLeft = new Vector2(left + x + glyph.X0, top + Font.Ascent + glyph.Y0);
                    Vector2 size = new Vector2(glyph.Bounds.Width, glyph.Bounds.Height);
                    float u0 = (float)glyph.Bounds.Left / glyph.TextureSize.X, u1 = (float)glyph.Bounds.Right / glyph.TextureSize.X;
                    float v0 = (float)glyph.Bounds.Top / glyph.TextureSize.Y, v1 = (float)glyph.Bounds.Bottom / glyph.TextureSize.Y;

                    VertexPositionColorTexture tl = vertex(position, o, s, topLeft, color, u0, v0);
                    VertexPositionColorTexture tr = vertex(position, o, s, topLeft + new Vector2(size.X, 0), color, u1, v0);
                    VertexPositionColorTexture bl = vertex(position, o, s, topLeft + new Vector2(0, size.Y), color, u0, v1);
                    VertexPositionColorTexture br = vertex(position, o, s, topLeft + size, color, u1, v1);
                    renderer.DrawQuad(glyph.Texture, ref tl, ref tr, ref bl, ref br);
                }
            }
        }

        private static VertexPositionColorTexture vertex(Vector2 position, Vector2 origin, Vector2 scale, Vector2 point, FSColor color, float u, float v) =>
            new VertexPositionColorTexture
            {
                Position = new Vector3(position + (point - origin) * scale, 0),
                Color = color,
                TextureCoordinate = new Vector2(u, v)
            };
    }
}
