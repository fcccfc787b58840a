/*
 * Draws the player's coin total as a large coin icon followed by one sprite per decimal digit,
 * right-aligned 8 scaled pixels from the window's right edge and 8 from the top. Update polls
 * GaldaRexDatabase.FloppyBordCoins and runs Refresh only when the total differs from the one last
 * laid out. Refresh measures the digit textures, places the icon, and then places the digits after
 * it. Digit sprites are created on demand and kept; spare ones are hidden instead of removed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu_common;

namespace FloppyBord
{
    internal class FloppyBordCoinOverlay
    {
        readonly pTexture coinTexture;
        readonly pSprite coinSprite;

        /// <summary>
        /// Indexed by digit value, 0 through 9.
        /// </summary>
        readonly pTexture[] digitTextures = new pTexture[10];
        readonly List<pSprite> digitSprites = new List<pSprite>();

        /// <summary>
        /// Holds the clamped total last laid out by Refresh.
        /// </summary>
        int displayedCoins = -1;

        public FloppyBordCoinOverlay()
        {
            coinTexture = SkinManager.Load("floppybord-coin-large", true, false, true, SkinSource.All);

            for (int i = 0; i < 10; i++)
            {
                digitTextures[i] = SkinManager.Load("floppybord-number-" + i + "-small", true, false, true, SkinSource.All);
            }

            coinSprite = new pSprite(
                coinTexture,
                FieldTypes.Native,
                OriginTypes.TopLeft,
                ClockTypes.Game,
                Vector2.Zero,
                0.9f,
                true,
                Color.White);

            coinSprite.CurrentAlpha = 1f;

            FloppyBord.SpriteManager.Add(coinSprite);

            Refresh();
        }

        public void Update()
        {
            // A negative stored total is shown as 0, so it never matches and Refresh then runs on
            // every Update. Any change in the total also makes Refresh show the sprites again
            // after Hide.
            if (displayedCoins != GaldaRexDatabase.FloppyBordCoins)
                Refresh();
        }

        public void Refresh()
        {
            displayedCoins = GaldaRexDatabase.FloppyBordCoins < 0 ? 0 : GaldaRexDatabase.FloppyBordCoins;
            string text = displayedCoins.ToString();

            float scale = FloppyBord.DisplayScale;
            float spacing = 1.0f * scale;
            float marginRight = 4f * scale;

            // The pool only grows, to the longest number shown so far.
            while (digitSprites.Count < text.Length)
            {
                pSprite digit = new pSprite(
                    digitTextures[0],
                    FieldTypes.Native,
                    OriginTypes.TopLeft,
                    ClockTypes.Game,
                    Vector2.Zero,
                    0.9f,
                    true,
                    Color.White);

                digit.CurrentAlpha = 1f;
                FloppyBord.SpriteManager.Add(digit);
                digitSprites.Add(digit);
            }

            float digitsWidth = 0f;
            float digitsHeight = 0f;

            // The first pass measures the digits. Spacing goes only between digits, so "42" with
            // 6-pixel digits at scale 2 is 12 + 2 + 12 = 26 wide.
            for (int i = 0; i < text.Length; i++)
            {
                int digitValue = text[i] - '0';
                pTexture tex = digitTextures[digitValue];

                digitsWidth += tex.Width * scale;
                digitsHeight = Math.Max(digitsHeight, tex.Height * scale);

                if (i < text.Length - 1)
                    digitsWidth += spacing;
            }

            float coinWidth = coinTexture.Width * scale;
            float coinHeight = coinTexture.Height * scale;

            float totalWidth = coinWidth + marginRight + digitsWidth;

            // Chosen so that the icon, the margin and the digits end 8 scaled pixels from the
            // window's right edge.
            float startX = osu.GameBase.WindowWidth - 8f * scale - totalWidth;
            float y = 8f * scale;

            coinSprite.CurrentScale = scale;
            coinSprite.CurrentPosition = new Vector2(startX, y);
            coinSprite.CurrentAlpha = 1f;

            float digitX = startX + coinWidth + marginRight;
            // Centres the digit row vertically against the coin icon.
            float digitY = y + (coinHeight - digitsHeight) / 2f;

            for (int i = 0; i < digitSprites.Count; i++)
            {
                pSprite digitSprite = digitSprites[i];

                // Hides sprites left over from an earlier, longer number.
                if (i >= text.Length)
                {
                    digitSprite.CurrentAlpha = 0f;
                    continue;
                }

                int digitValue = text[i] - '0';
                pTexture tex = digitTextures[digitValue];

                digitSprite.Texture = tex;
                digitSprite.CurrentScale = scale;
                digitSprite.CurrentPosition = new Vector2(digitX, digitY);
                digitSprite.CurrentAlpha = 1f;

                // Moves past this digit's scaled width plus the gap, matching the measuring pass.
                digitX += tex.Width * scale + spacing;
            }
        }

        /// <summary>
        /// Hides the icon and every pooled digit without changing displayedCoins.
        /// </summary>
        public void Hide()
        {
            coinSprite.CurrentAlpha = 0f;

            for (int i = 0; i < digitSprites.Count; i++)
                digitSprites[i].CurrentAlpha = 0f;
        }

        /// <summary>
        /// Refresh sets every used sprite back to alpha 1 and repeats the layout.
        /// </summary>
        public void Show()
        {
            Refresh();
        }
    }
}
