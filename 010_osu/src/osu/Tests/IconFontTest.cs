/*
 * Shows every glyph of five icon fonts in a scrollable area. Each FontCategory pairs a heading
 * with all the values of one enum and the font face used to draw them. For each category, RunTest
 * writes the heading, then lays out the values five to a row, 85 pixels apart. Each glyph is drawn
 * by turning the enum's integer value into a character, and the member's name appears in small
 * text beneath it. FontSymbol carries those two sprites back to RunTest, which adds both to the
 * area and moves down by the number of rows used plus a gap before the next category.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.GameplayElements.Beatmaps;
using osu.Constants;

namespace osu.Tests
{
    /// <summary>
    /// A helper class for organizing font categories in a scrollable area.
    /// </summary>
    internal class FontCategory
    {
        public string Name { get; set; }
        /// <summary>
        /// Holds the boxed values returned by Enum.GetValues, so each element is an enum value
        /// typed as object.
        /// </summary>
        public Array Symbols { get; set; }
        public string FontFace { get; set; }

        public FontCategory(string name, Array symbols, string fontFace)
        {
            Name = name;
            Symbols = symbols;
            FontFace = fontFace;
        }
    }

    /// <summary>
    /// Test class for displaying font icons in a scrollable area.
    /// </summary>
    internal class IconFontTest
    {
        private pScrollableArea scrollableArea;

        public IconFontTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
        }

        public void RunTest()
        {
            var fontCategories = new List<FontCategory>
            {
                new FontCategory("pTextOsu", Enum.GetValues(typeof(FontOsu)), General.FONT_FACE_OSU),
                new FontCategory("pTextOsu2016", Enum.GetValues(typeof(FontOsu2016)), General.FONT_FACE_OSU2016),
                new FontCategory("pTextOsu2024", Enum.GetValues(typeof(FontOsu2024)), General.FONT_FACE_OSU2024),
                new FontCategory("pTextAwesome", Enum.GetValues(typeof(FontAwesome)), General.FONT_FACE_AWESOME),
                new FontCategory("pTextAwesome2016", Enum.GetValues(typeof(FontAwesome2016)), General.FONT_FACE_AWESOME2016),
            };

            float currentYPosition = 80f;
            int iconsPerRow = 5; // Number of icons per row
            int iconSpacing = 85; // Space between icons
            int categorySpacing = 40; // Space between categories

            foreach (var category in fontCategories)
            {
                // Create category label
                var label = new pText(category.Name, 24, new Vector2(40, currentYPosition), 1f, true, Color.Yellow);
                scrollableArea.SpriteManager.Add(label);

                currentYPosition += 40f; // Move down for the next row

                // Despite its name, this is the number of rows: for example, 12 symbols give
                // ceil(12 / 5) = 3 rows, which later advances y by 255.
                int totalSymbols = (int)Math.Ceiling((double)category.Symbols.Length / iconsPerRow);

                int index = 0;
                foreach (var symbol in category.Symbols)
                {
                    var fontSymbol = CreateFontSymbolWithLabel(symbol, index, iconsPerRow, currentYPosition, category.FontFace);
                    scrollableArea.SpriteManager.Add(fontSymbol.IconSprite);
                    scrollableArea.SpriteManager.Add(fontSymbol.LabelSprite);
                    index++;
                }

                currentYPosition += totalSymbols * iconSpacing; // Move down after processing all rows
                currentYPosition += categorySpacing; // Add space between categories
            }

            // The width is fixed at 550, and the height runs to just past the last category's
            // spacing.
            scrollableArea.SetContentDimensions(new Vector2(550, currentYPosition));
        }

        private FontSymbol CreateFontSymbolWithLabel(object symbol, int index, int iconsPerRow, float currentYPosition, string fontFace)
        {
            // Here row is the horizontal slot and col is the line: index 7 gives row 2 and col 1,
            // which places the glyph at x = 40 + 170 = 210 and y = currentYPosition + 85.
            int row = index % iconsPerRow;
            int col = index / iconsPerRow;
            float x = 40 + row * 85; // Space between icons
            float y = currentYPosition + col * 85;

            // Convert.ToInt32 reads the enum's underlying integer, and the cast to char makes it
            // the character drawn in the category's font face.
            var iconSprite = new pText(((char)Convert.ToInt32(symbol)).ToString(), 30, new Vector2(x, y), 1f, true, Color.White)
            {
                FontFace = fontFace
            };

            // symbol.ToString() gives the enum member's name, which is placed 50 pixels below the
            // glyph in a regular text face.
            var labelSprite = new pText(symbol.ToString(), 8, new Vector2(x, y + 50), 1f, true, Color.White)
            {
                FontFace = General.FONT_FACE_EXO_MEDIUM
            };

            return new FontSymbol(iconSprite, labelSprite);
        }
    }

    /// <summary>
    /// A helper class for encapsulating font symbol sprites.
    /// </summary>
    internal class FontSymbol
    {
        public pText IconSprite { get; set; }
        public pText LabelSprite { get; set; }

        public FontSymbol(pText icon, pText label)
        {
            IconSprite = icon;
            LabelSprite = label;
        }
    }
}
