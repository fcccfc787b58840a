/*
 * Renders a sample sentence in each of 27 named fonts from General's constants and then in every
 * font family installed on the system, into a test screen's scrollable area. Each font gets a
 * yellow label and one line of sample text, and the content height is set to cover every row. A
 * helper can also build one icon-grid cell with a code-point glyph and its label.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Constants;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using System;
using System.Collections.Generic;
using System.Drawing.Text;

namespace osu.Tests
{
    internal class TextFontTest
    {
        private pScrollableArea scrollableArea;

        public TextFontTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
        }

        public void RunTest()
        {
            // Configure text fonts
            List<FontCategory> textFontCategories = new List<FontCategory>
            {
                new FontCategory("Tahoma", null, "Tahoma"),
                new FontCategory("Aller Light", null, General.FONT_FACE_NEW_DEFAULT),
                new FontCategory("Aller", null, General.FONT_FACE_NEW_DEFAULT_NORMAL),
                new FontCategory("Aller Bold", null, General.FONT_FACE_NEW_DEFAULT_BOLD),
                new FontCategory("Exo Black", null, General.FONT_FACE_EXO_BLACK),
                new FontCategory("Exo Black Italic", null, General.FONT_FACE_EXO_BLACKITALIC),
                new FontCategory("Exo Bold", null, General.FONT_FACE_EXO_BOLD),
                new FontCategory("Exo Bold Italic", null, General.FONT_FACE_EXO_BOLDITALIC),
                new FontCategory("Exo Extra Bold", null, General.FONT_FACE_EXO_EXTRABOLD),
                new FontCategory("Exo Extra Bold Italic", null, General.FONT_FACE_EXO_EXTRABOLDITALIC),
                new FontCategory("Exo Extra Light", null, General.FONT_FACE_EXO_EXTRALIGHT),
                new FontCategory("Exo Extra Light Italic", null, General.FONT_FACE_EXO_EXTRALIGHTITALIC),
                new FontCategory("Exo Light", null, General.FONT_FACE_EXO_LIGHT),
                new FontCategory("Exo Light Italic", null, General.FONT_FACE_EXO_LIGHTITALIC),
                new FontCategory("Exo Medium", null, General.FONT_FACE_EXO_MEDIUM),
                new FontCategory("Exo Medium Italic", null, General.FONT_FACE_EXO_MEDIUMITALIC),
                new FontCategory("Exo Regular", null, General.FONT_FACE_EXO_REGULAR),
                new FontCategory("Exo Italic", null, General.FONT_FACE_EXO_ITALIC),
                new FontCategory("Exo Semi Bold", null, General.FONT_FACE_EXO_SEMIBOLD),
                new FontCategory("Exo Semi Bold Italic", null, General.FONT_FACE_EXO_SEMIBOLDITALIC),
                new FontCategory("Exo Thin", null, General.FONT_FACE_EXO_THIN),
                new FontCategory("Exo Thin Italic", null, General.FONT_FACE_EXO_THINITALIC),
                new FontCategory("Venera Extra Thin", null, General.FONT_FACE_VENERA_EXTRATHIN),
                new FontCategory("Venera Thin", null, General.FONT_FACE_VENERA_THIN),
                new FontCategory("Venera Regular", null, General.FONT_FACE_VENERA_REGULAR),
                new FontCategory("Venera Medium", null, General.FONT_FACE_VENERA_MEDIUM),
                new FontCategory("Venera Bold", null, General.FONT_FACE_VENERA_BOLD),
            };

            // Installed families are appended after the built-in list, so they appear below it.
            AddInstalledFonts(textFontCategories);

            // Each category uses 20 units for its label and then 40 (iconXStart) for the sample
            // line, 60 per category; the 27 built-in entries alone reach 80 + 27 * 60 = 1700.
            float currentYPosition = Tests.iconYStart;
            int rowHeight = Tests.rowHeight;

            foreach (FontCategory category in textFontCategories)
            {

                // Add category label
                pText categoryLabel = new pText(category.Name, 24f, new Vector2(Tests.iconXStart, currentYPosition), 1, true, Color.Yellow);
                categoryLabel.TextBold = true;
                scrollableArea.SpriteManager.Add(categoryLabel);
                currentYPosition += rowHeight;

                pText text = new pText("The quick brown fox jumps over the lazy dog.", 18, new Vector2(Tests.iconXStart, currentYPosition), 1, true, Color.White);
                text.FontFace = category.FontFace;
                scrollableArea.SpriteManager.Add(text);

                currentYPosition += Tests.iconXStart;
            }

            // The final y position is used as the content height, so the last sample line is
            // inside the scrollable range.
            scrollableArea.SetContentDimensions(new Vector2(550, currentYPosition));
        }

        private void AddInstalledFonts(List<FontCategory> textFontCategories)
        {
            // Lists system font families through System.Drawing and uses each family name as both
            // label and face.
            InstalledFontCollection installedFontCollection = new InstalledFontCollection();

            // Get all installed font families
            foreach (var fontFamily in installedFontCollection.Families)
            {
                // A failure on one family is swallowed, so the others are still added.
                try
                {
                    textFontCategories.Add(new FontCategory(fontFamily.Name, null, fontFamily.Name));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Places the cell at index in a grid of iconsPerRow columns spaced iconSpacing (85) apart;
        /// with 5 per row, index 7 gives column 2 and row 1, so x = 40 + 170 = 210 and y =
        /// currentYPosition + 85.
        /// </summary>
        private FontSymbol CreateFontSymbolWithLabel(object symbol, int index, int iconsPerRow, float currentYPosition, string fontFace)
        {
            int col = index % iconsPerRow;
            int row = index / iconsPerRow;
            float x = Tests.iconXStart + col * Tests.iconSpacing;
            float y = currentYPosition + row * Tests.iconSpacing;

            // Create the actual icon
            pText fontIcon = new pText(((char)Convert.ToInt32(symbol)).ToString(), 30f, new Vector2(x, y), 1f, true, Color.White);
            fontIcon.FontFace = fontFace;

            // Create the label below the icon
            pText symbolLabel = new pText(symbol.ToString(), 8f, new Vector2(x, y + Tests.labelOffsetY), 1f, true, Color.White);
            // The label uses the default face when the override setting is on, and Exo Medium
            // otherwise.
            symbolLabel.FontFace = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : General.FONT_FACE_EXO_MEDIUM;

            return new FontSymbol(fontIcon, symbolLabel);
        }
    }
}
