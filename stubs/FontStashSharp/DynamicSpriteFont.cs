// Stand-in for the FontStashSharp library: DynamicSpriteFont, the fonts of a FontSystem at one size, with line layout and measuring.
using System;
using System.Collections.Generic;
using System.Numerics;
using FontStashSharp.Interfaces;

namespace FontStashSharp
{
    public class DynamicSpriteFont
    {
        private readonly FontSystem system;
        private readonly Dictionary<int, Glyph> glyphs = new Dictionary<int, Glyph>();

        internal readonly int Ascent;
        internal readonly int LineHeight;

        internal DynamicSpriteFont(FontSystem system, float fontSize)
        {
            this.system = system;
            FontSize = fontSize;
            system.Sources[0].GetMetricsForSize(fontSize, out Ascent, out _, out LineHeight);
        }

        public float FontSize { get; }

        public Vector2 MeasureString(string text, Vector2? scale = null)
        {
            float width = 0;
            List<Line> lines = Layout(text, null);

            foreach (Line line in lines)
                width = Math.Max(width, line.Width);

            return new Vector2(width, lines.Count * LineHeight) * (scale ?? Vector2.One);
        }

        internal void ForgetPlacements()
        {
            foreach (Glyph glyph in glyphs.Values)
                glyph.Texture = null;
        }

        internal bool PlaceInAtlas(Glyph glyph, ITexture2DManager manager) => system.PlaceInAtlas(glyph, manager);

        /// <summary>
        /// Breaks the text into lines at line feeds and, when a width is given, before the word that would pass it.
        /// </summary>
        internal List<Line> Layout(string text, int? maxWidth)
        {
            List<Line> lines = new List<Line>();
            Line line = new Line();
            Glyph previous = null;
            int lastSpace = -1;

            for (int i = 0; i < text.Length; i += char.IsSurrogatePair(text, i) ? 2 : 1)
            {
                int codepoint = char.ConvertToUtf32(text, i);

                if (codepoint == '\n')
                {
                    lines.Add(line);
                    line = new Line();
                    previous = null;
                    lastSpace = -1;
                    continue;
                }

                Glyph glyph = getGlyph(codepoint);
                if (glyph == null)
                    continue;

                float x = line.Width;
                if (previous != null && previous.Source == glyph.Source)
                    x += glyph.Source.GetGlyphKernAdvance(previous.Id, glyph.Id, FontSize);

                if (maxWidth != null && codepoint != ' ' && x + glyph.Advance > maxWidth && lastSpace > 0)
                {
                    // Carry the word after the last space onto a new line.
                    Line next = new Line();
                    for (int j = lastSpace + 1; j < line.Glyphs.Count; j++)
                    {
                        next.Glyphs.Add((line.Glyphs[j].Glyph, next.Width));
                        next.Width += line.Glyphs[j].Glyph.Advance;
                    }

                    line.Glyphs.RemoveRange(lastSpace, line.Glyphs.Count - lastSpace);
                    line.Width = line.Glyphs.Count == 0 ? 0 : line.Glyphs[line.Glyphs.Count - 1].X + line.Glyphs[line.Glyphs.Count - 1].Glyph.Advance;
                    lines.Add(line);
                    line = next;
                    lastSpace = -1;
                    x = line.Width;
                }

                if (codepoint == ' ')
                    lastSpace = line.Glyphs.Count;

                line.Glyphs.Add((glyph, x));
                line.Width = x + glyph.Advance;
                previous = glyph;
            }

            lines.Add(line);
            return lines;
        }

        private Glyph getGlyph(int codepoint)
        {
            if (glyphs.TryGetValue(codepoint, out Glyph glyph))
                return glyph;

            foreach (IFontSource source in system.Sources)
            {
                int? id = source.GetGlyphId(codepoint);
                if (id == null)
                    continue;

                glyph = new Glyph { Source = source, Id = id.Value, FontSize = FontSize };
                source.GetGlyphMetrics(glyph.Id, FontSize, out glyph.Advance, out glyph.X0, out glyph.Y0, out glyph.X1, out glyph.Y1);
                break;
            }

            return glyphs[codepoint] = glyph;
        }

        internal class Line
        {
            public readonly List<(Glyph Glyph, float X)> Glyphs = new List<(Glyph, float)>();
            public float Width;
        }
    }
}
