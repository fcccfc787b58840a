/*
 * The score in the skin's score font at the top right; it counts up to a new score over a few frames
 * rather than jumping to it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Components
{
    internal class ScoreDisplay
    {
        private readonly pSpriteText scoreText;
        private readonly bool rolling;
        private double displayed;
        private long target;

        internal ScoreDisplay(SpriteManager spriteManager, Vector2 position, bool alignRight, float scale, bool showScore, bool showAccuracy, bool rollingDisabled)
        {
            rolling = !rollingDisabled;
            scoreText = new pSpriteText("00000000", @"score", SkinManager.Current?.FontScoreOverlap ?? 0,
                alignRight ? FieldTypes.StandardSnapRight : FieldTypes.Standard, alignRight ? OriginTypes.TopRight : OriginTypes.TopLeft,
                ClockTypes.Game, position, 0.95f, true, Color.White);
            scoreText.CurrentScale = scale;
            scoreText.CurrentAlpha = showScore ? 1 : 0;
            spriteManager.Add(scoreText);
        }

        /// <summary>
        /// Sets the score to show.
        /// </summary>
        internal void Update(long score)
        {
            target = score;
            if (!rolling || score < displayed)
                displayed = score;
            refresh();
        }

        /// <summary>
        /// Moves the shown score a step towards the last one set; called once a frame.
        /// </summary>
        internal void Update()
        {
            if (displayed == target)
                return;
            displayed += (target - displayed) * Math.Min(1, GameBase.ElapsedMilliseconds / 100);
            if (Math.Abs(target - displayed) < 1)
                displayed = target;
            refresh();
        }

        private void refresh()
        {
            scoreText.Text = ((int)Math.Round(displayed)).ToString("00000000");
        }
    }
}
