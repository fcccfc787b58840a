/*
 * Lays out a line of skin-font glyph textures for a string, such as a score or counter, and
 * measures it. Textures come from SkinManager.LoadPermanent and are cached per character.
 * RefreshRenderArray fills renderTextures and renderCoordinates as parallel lists of glyph and x
 * offset, and sets lastMeasure and the draw size. It runs lazily through MeasureText whenever
 * TextChanged is set. Invalidate drops every cache so the next measure reloads textures and
 * widths.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using System;
using System.Collections.Generic;
using System.Linq;

namespace osu.Graphics.Sprites
{
    internal class pTextLine
    {
        public pTextLine(Vector2 position)
        {
            
        }
    }

    /// <summary>
    /// Same as pSpriteText, but disables skin asset unloading when unused. May cause infinite memory usage.
    /// </summary>
    internal class pSpriteTextUnloadable : pSprite
    {
        /// <summary>
        /// When set, digits and other plain glyphs sit in cells of constantWidth, while punctuation
        /// keeps its own texture width.
        /// </summary>
        internal bool TextConstantSpacing;

        /// <summary>
        /// Pixels subtracted between neighbouring glyphs; a negative value widens the gap.
        /// </summary>
        internal int SpacingOverlap;

        /// <summary>
        /// Holds the x offset of each entry in renderTextures, at the same index.
        /// </summary>
        internal List<Vector2> renderCoordinates = new List<Vector2>();

        internal List<pTexture> renderTextures = new List<pTexture>();

        internal string TextFont = @"default";

        // Caches textures for individual characters to avoid repeated LoadPermanent calls.
        private readonly Dictionary<char, pTexture> textureCache = new Dictionary<char, pTexture>();

        // Cached digit width to avoid repeated texture lookups for constant spacing
        private int constantWidth = -1;
        // Cached dot width for spaces
        private int spaceWidth = -1;

        /// <summary>
        /// No texture is passed to the base, because the text is drawn as separate glyph textures.
        /// </summary>
        internal pSpriteTextUnloadable(string text, string fontname, int spacingOverlap, FieldTypes fieldType, OriginTypes originType, ClockTypes clockType, Vector2 startPosition, float drawDepth, bool alwaysDraw, Color colour)
            : base(null, fieldType, originType, clockType, startPosition, drawDepth, alwaysDraw, colour)
        {
            Text = text;
            localTexture = null;
            TextChanged = true;
            Type = SpriteTypes.SpriteText;
            TextFont = fontname;
            SpacingOverlap = spacingOverlap;

            // Permanently hold reference textures so reloads do not re-lookup resources.
            for (int i = 0; i < 10; ++i)
            {
                SkinManager.LoadPermanent(TextFont + "-" + i.ToString());
            }

            SkinManager.LoadPermanent(TextFont + "-dot");
            SkinManager.LoadPermanent(TextFont + "-comma");
            SkinManager.LoadPermanent(TextFont + "-percent");
            SkinManager.LoadPermanent(TextFont + "-fps");
            SkinManager.LoadPermanent(TextFont + "-leftparenthesis");
            SkinManager.LoadPermanent(TextFont + "-rightparenthesis");
            SkinManager.LoadPermanent(TextFont + "-ms");
            SkinManager.LoadPermanent(TextFont + "-slash");
            SkinManager.LoadPermanent(TextFont + "-hz");
        }

        /// <summary>
        /// Rebuilds the layout only when the text changed since the last build, otherwise returns
        /// the stored size.
        /// </summary>
        internal override Vector2 MeasureText(bool useWindowRatio = false)
        {
            if (TextChanged)
                RefreshRenderArray();

            return lastMeasure;
        }

        internal void Invalidate()
        {
            textureCache.Clear();
            renderTextures.Clear();
            renderCoordinates.Clear();
            constantWidth = -1;
            spaceWidth = -1;
            TextChanged = true;
        }

        private void RefreshRenderArray()
        {
            TextChanged = false;

            // Cache dimensions once
            if (spaceWidth < 0)
            {
                pTexture tex = SkinManager.LoadPermanent(TextFont + "-5"); // Example digit
                // A missing texture gives a width of 40; spaceWidth below 0 marks both widths as
                // not yet loaded.
                constantWidth = tex != null ? tex.Width : 40;
                tex = SkinManager.LoadPermanent(TextFont + "-dot");
                spaceWidth = tex != null ? tex.Width : 40;
            }

            renderTextures.Clear();
            renderCoordinates.Clear();

            int totalWidth = 0;
            int lineHeight = 0;
            int width = 0;
            int pendingSpace = 0;
            List<int> spaceOffsets = new List<int>();

            string textStr = Text ?? string.Empty;

            for (int i = 0; i < textStr.Length; i++)
            {
                // In proportional mode the overlap is taken off before every glyph but the first,
                // and st records where this glyph starts.
                totalWidth -= (TextConstantSpacing || i == 0) ? 0 : SpacingOverlap;
                int st = totalWidth;

                // Spaces add no glyph. pendingSpace remembers their width so the constant-spacing
                // pass can put the gap back before the next glyph.
                if (textStr[i] == ' ')
                {
                    totalWidth += spaceWidth;
                    pendingSpace += spaceWidth;
                    continue;
                }

                pTexture fontTexture = null;
                // A null texture is cached as well, so a character with no skin element is looked
                // up only once.
                if (!textureCache.TryGetValue(textStr[i], out fontTexture))
                {
                    switch (textStr[i])
                    {
                        case ',': fontTexture = SkinManager.LoadPermanent(TextFont + "-comma"); break;
                        case '.': fontTexture = SkinManager.LoadPermanent(TextFont + "-dot"); break;
                        case '%': fontTexture = SkinManager.LoadPermanent(TextFont + "-percent"); break;
                        case '/': fontTexture = SkinManager.LoadPermanent(TextFont + "-slash"); break;
                        case '\\': fontTexture = SkinManager.LoadPermanent(TextFont + "-fps"); break;
                        case '(': fontTexture = SkinManager.LoadPermanent(TextFont + "-leftparenthesis"); break;
                        case ')': fontTexture = SkinManager.LoadPermanent(TextFont + "-rightparenthesis"); break;
                        case '=': fontTexture = SkinManager.LoadPermanent(TextFont + "-ms"); break;
                        case '+': fontTexture = SkinManager.LoadPermanent(TextFont + "-hz"); break;
                        default: fontTexture = SkinManager.LoadPermanent(TextFont + "-" + textStr[i]); break;
                    }
                    textureCache[textStr[i]] = fontTexture;
                }

                if (fontTexture == null)
                    continue;

                // Punctuation always advances by its own width. Other glyphs advance here only in
                // proportional mode, since constant mode gives them a fixed cell later.
                switch (textStr[i])
                {
                    case '%':
                    case '(':
                    case ')':
                    case '+':
                    case ',':
                    case '.':
                    case '/':
                    case '=':
                    case '\\':
                        totalWidth += fontTexture.Width;
                        break;
                    default:
                        if (!TextConstantSpacing)
                            totalWidth += fontTexture.Width;
                        break;
                }

                renderTextures.Add(fontTexture);
                spaceOffsets.Add(pendingSpace);
                pendingSpace = 0;
                // In constant mode the stored x is the glyph's own advance: its width for
                // punctuation and 0 for others. The pass below reads that 0 as the sign of a fixed
                // cell.
                if (TextConstantSpacing)
                    renderCoordinates.Add(new Vector2(totalWidth - st, 0));
                else
                    renderCoordinates.Add(new Vector2(st, 0));

                if (lineHeight == 0)
                    lineHeight = fontTexture.Height;
            }

            // Apply constant spacing correction once
            if (TextConstantSpacing)
            {
                totalWidth = 0;
                // Example with constantWidth 40, SpacingOverlap 2 and "1.5", where "1" is 20 wide,
                // "." is 10 and "5" is 40. The "1" is centred at 10 and the total becomes 38. The
                // "." sits at 38 and the total becomes 46. The "5" sits at 46 and the total ends
                // at 84.
                for (int i = 0; i < renderCoordinates.Count; i++)
                {
                    totalWidth += spaceOffsets[i];
                    float tempX = renderCoordinates[i].X;
                    if (tempX == 0)
                    {
                        renderCoordinates[i] = new Vector2(totalWidth + Math.Max(0, (constantWidth - renderTextures[i].Width) / 2), 0);
                        totalWidth += constantWidth - SpacingOverlap;
                    }
                    else
                    {
                        renderCoordinates[i] = new Vector2(totalWidth, 0);
                        totalWidth += (int)tempX - SpacingOverlap;
                    }
                }
                // Trailing spaces are added here because no later glyph takes them from
                // spaceOffsets.
                totalWidth += pendingSpace;
            }

            width = totalWidth;

            lastMeasure = new Vector2(width, lineHeight);

            // The height is that of the first glyph drawn, and stays 0 when no glyph was drawn.
            DrawWidth = (int)Math.Round(lastMeasure.X);
            DrawHeight = (int)Math.Round(lastMeasure.Y);
        }
    }
}
