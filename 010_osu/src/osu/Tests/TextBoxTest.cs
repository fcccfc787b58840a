/*
 * Shows four textbox variants in a test screen's scrollable area: plain, limited to 20 characters,
 * omniscient with default text, and password. RunTest lays them out 50 units apart and keeps them
 * in an array. Dispose releases them all; the owning screen calls it before loading another test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;

namespace osu.Tests
{
    internal class TextBoxTest : System.IDisposable
    {
        private pScrollableArea scrollableArea;
        /// <summary>
        /// Starts as an empty array, so Dispose before RunTest disposes nothing.
        /// </summary>
        private pTextBox[] boxes = new pTextBox[0];

        public TextBoxTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
        }

        public void RunTest()
        {
            // Header at y 80, boxes at 120, 170, 220 and 270, then a content height of 320 + 40 =
            // 360.
            float currentY = 80;
            int spacing = 50;

            // Header
            pText header = new pText("Textbox Test", 20f, new Vector2(40, currentY), 1f, true, Color.Yellow);
            scrollableArea.SpriteManager.Add(header);
            currentY += 40;

            // Regular textbox
            pTextBox regularTextBox = new pTextBox("Regular Textbox", 14, new Vector2(40, currentY), 300f, 1f);
            scrollableArea.SpriteManager.Add(regularTextBox.SpriteCollection);
            currentY += spacing;

            // Textbox with a length limit
            pTextBox limitedTextBox = new pTextBox("Limited length", 14, new Vector2(40, currentY), 300f, 1f)
            {
                LengthLimit = 20
            };
            scrollableArea.SpriteManager.Add(limitedTextBox.SpriteCollection);
            currentY += spacing;

            // Omniscient textbox with default text
            pTextBoxOmniscient omniscientTextBox = new pTextBoxOmniscient(14, new Vector2(40, currentY), 300f);
            omniscientTextBox.DefaultText = "Default Text";
            scrollableArea.SpriteManager.Add(omniscientTextBox.SpriteCollection);
            currentY += spacing;

            // Password textbox
            pTextBoxPassword passwordTextBox = new pTextBoxPassword(14, new Vector2(40, currentY), 300f, 1f);
            scrollableArea.SpriteManager.Add(passwordTextBox.SpriteCollection);
            currentY += spacing;

            // Final content height
            scrollableArea.SetContentDimensions(new Vector2(550, currentY + 40));
            // The omniscient and password boxes can share this pTextBox array with the others, so
            // Dispose handles all four the same way.
            boxes = new pTextBox[] { regularTextBox, limitedTextBox, omniscientTextBox, passwordTextBox };
        }

        /// <summary>
        /// The boxes hear the keyboard until disposed; the omniscient one takes every key while no box has the focus.
        /// </summary>
        public void Dispose()
        {
            foreach (pTextBox box in boxes)
                box.Dispose();
        }
    }
}
