/*
 * Draws a non-negative score as a row of digit sprites centred horizontally near the top of the
 * window. SetScore turns the number into text, grows the sprite pool to the digit count, measures
 * the scaled row width, then places each digit and hides any leftover sprites. AddPoint and Reset
 * both go through SetScore.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;

namespace FloppyBord
{
    internal class FloppyBordScoreDisplay
    {
        /// <summary>
        /// Draw depth for the digits, and the gap between digits before scaling.
        /// </summary>
        private const float depth = 0.9f;
        private const float spacing = 2f;

        private int score;

        private readonly pTexture[] digitTextures = new pTexture[10];
        /// <summary>
        /// Pool of sprites that only grows; shorter scores hide the extra sprites rather than
        /// removing them.
        /// </summary>
        private readonly List<pSprite> digitSprites = new List<pSprite>();

        public FloppyBordScoreDisplay()
        {
            for (int i = 0; i < 10; i++)
                digitTextures[i] = SkinManager.Load("floppybord-number-" + i);

            SetScore(0);
        }

        public int Score
        {
            get { return score; }
        }

        public void SetScore(int value)
        {
            // Negative values clamp to 0, so the text holds only digit characters and scoreText[i]
            // − '0' stays within 0–9.
            score = value < 0 ? 0 : value;

            string scoreText = score.ToString();

            float scale = FloppyBord.DisplayScale;
            float scaledSpacing = spacing * scale;

            // Adds sprites, each registered once with the shared manager, until there is one per
            // digit.
            while (digitSprites.Count < scoreText.Length)
            {
                pSprite digitSprite = new pSprite(
                    digitTextures[0],
                    FieldTypes.Native,
                    OriginTypes.TopLeft,
                    ClockTypes.Game,
                    Vector2.Zero,
                    depth,
                    true,
                    Color.White)
                {
                    CurrentAlpha = 1f
                };

                FloppyBord.SpriteManager.Add(digitSprite);
                digitSprites.Add(digitSprite);
            }

            // Row width is the scaled digit widths plus one gap between each pair; for example,
            // 105 gives three widths and two gaps.
            float totalWidth = 0;

            for (int i = 0; i < scoreText.Length; i++)
            {
                int digit = scoreText[i] - '0';

                totalWidth += digitTextures[digit].Width * scale;

                if (i < scoreText.Length - 1)
                    totalWidth += scaledSpacing;
            }

            // Centres the row in the window, with y set 20 units down and scaled.
            float x = (GameBase.WindowWidth - totalWidth) / 2f;
            float y = 20f * scale;

            for (int i = 0; i < digitSprites.Count; i++)
            {
                pSprite digitSprite = digitSprites[i];

                if (i >= scoreText.Length)
                {
                    digitSprite.CurrentAlpha = 0f;
                    continue;
                }

                int digit = scoreText[i] - '0';
                pTexture texture = digitTextures[digit];

                digitSprite.Texture = texture;
                digitSprite.CurrentAlpha = 1f;
                digitSprite.CurrentScale = scale;
                digitSprite.CurrentPosition = new Vector2(x, y);

                x += texture.Width * scale + scaledSpacing;
            }
        }

        public void AddPoint()
        {
            SetScore(score + 1);
        }

        public void Reset()
        {
            SetScore(0);
        }

        /// <summary>
        /// Hides all digits without changing the score; the next SetScore shows them again.
        /// </summary>
        public void Hide()
        {
            for (int i = 0; i < digitSprites.Count; i++)
                digitSprites[i].CurrentAlpha = 0f;
        }
    }
}
