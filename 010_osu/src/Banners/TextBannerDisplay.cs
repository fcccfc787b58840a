/*
 * Shows short text messages as a stack of lines: each new message is anchored at the bottom-left
 * origin and pushes every sprite already present down by its own height. Each line starts on a
 * highlight background, switches to a darker one after 320 ms, and fades out over 15 seconds. A
 * small helper object holds each new line so that the shift and the delayed background change can
 * be passed to the sprite list and the scheduler as delegates.
 */
#region usings

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu_common.Helpers;
using osu.Graphics.Sprites;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Scheduling;
using TextSprites;
using System;

#endregion

namespace Banners
{
    internal sealed class TextBannerDisplay : TextBannerBase
    {
        private static readonly Vector2 Point = new Vector2(0f, 0f);
        private static readonly Color BackgroundColor = new Color(0, 0, 0, 180);
        private static readonly Color HighlightColor = new Color(50, 176, 255, 180);

        internal bool IsEnabled()
        {
            return enabled;
        }

        internal override void BuildLines()
        {
            base.BuildLines();

            // Hides the whole sprite manager when disabled instead of skipping the build, so lines
            // are still created and shifted.
            if (spriteManager != null)
                spriteManager.Alpha = IsEnabled() ? 1 : 0;

            foreach (var message in lineSource.GetLines())
            {
                var animator = new LineAnimator();
                if (message == null || message.Length <= 0) continue;
                animator.Line = new DrawableText(message, 9, Point, 1, false, Color.White)
                {
                    Alignment = TextAlignment.Left,
                    TextBounds = new Vector2(700, 0),
                    Origin = Origins.BottomLeft,
                    Clipped = false,
                    Additive = false
                };
                animator.Line.SetBackground(HighlightColor);
                animator.Line.SetOutline(true);
                // Runs before the new line is added, so only older sprites move; for example, a
                // measured height of 10 at ScreenRatio 1 moves each sprite by 10 / 0.625 = 16.
                spriteManager.Sprites.ForEach(new Action<SpriteBase>(animator.ShiftLine));
                spriteManager.Add(animator.Line);
                animator.Line.FadeOut(15000, EasingType.Out);
                GameBase.Scheduler.AddDelayed(new VoidDelegate(animator.RestoreBackground), 320, false);
            }
        }

        private sealed class LineAnimator
        {
            public void ShiftLine(SpriteBase sprite)
            {
                sprite.Position.Y +=
                    (Point.Y + (this.Line.MeasureText().Y / 0.625f / GameBase.ScreenRatio));
            }

            public DrawableText Line;

            public void RestoreBackground()
            {
                this.Line.SetBackground(BackgroundColor);
            }
        }
    }
}
