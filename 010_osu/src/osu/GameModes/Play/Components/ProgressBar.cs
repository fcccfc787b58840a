/*
 * Draws a horizontal song progress bar from two stretched white-pixel sprites: a faint background
 * at full length and a foreground whose width SetProgress sets as a clamped fraction of that
 * length. The constructor chooses position, length and field type from ProgressBarTypes. For Pie
 * it returns before creating any sprite, leaving both sprite fields null and length at zero.
 * Dispose and Draw do nothing here and are virtual.
 */
using System;
using osu.Graphics.Primitives;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Components
{
    public class ProgressBar : IDisposable
    {
        /// <summary>
        /// Bar thickness, shared by both sprites and by the Bottom layout's y offset.
        /// </summary>
        const int height = 3;
        readonly float length;

        readonly pSprite progressBarBackground;
        readonly pSprite progressBarForeground;

        internal Vector2 Position;
        protected readonly SpriteManager spriteManager;

        internal ProgressBar(SpriteManager spriteManager, ProgressBarTypes type)
        {
            this.spriteManager = spriteManager;

            FieldTypes fieldType;
            switch(type)
            {
                case ProgressBarTypes.Pie:
                    // Pie skips all sprite setup; Position stays at (0, 0).
                    return;
                // Any type not named below takes this layout: (186, 34) with length 170.
                default:
                    Position = new Vector2(186, 34);
                    length = 170;
                    fieldType = FieldTypes.StandardSnapRight;
                    break;
                case ProgressBarTypes.BottomRight:
                    Position = new Vector2(118, 460);
                    length = 118;
                    fieldType = FieldTypes.StandardSnapRight;
                    break;
                case ProgressBarTypes.Bottom:
                    Position = new Vector2(0, 480 - height);
                    // Window width divided by the window ratio gives a full-width bar in field
                    // units, and y = 477 places it on the bottom edge of the 480-high field.
                    length = GameBase.WindowWidth / GameBase.WindowRatio;
                    fieldType = FieldTypes.Standard;
                    break;
            }

            progressBarBackground = new pSprite(GameBase.WhitePixel, fieldType, OriginTypes.TopLeft, ClockTypes.Game, Position, 0.968f, true, new Color(255, 255, 255, 20));
            progressBarBackground.UseVectorScale = true;
            progressBarBackground.CurrentScale = 1.6f;
            progressBarBackground.VectorScale = new Vector2(length, height);
            progressBarBackground.Additive = true;
            spriteManager.Add(progressBarBackground);

            progressBarForeground = new pSprite(GameBase.WhitePixel, fieldType, OriginTypes.TopLeft, ClockTypes.Game, Position, 0.97f, true, new Color(255, 255, 128, 128));
            progressBarForeground.UseVectorScale = true;
            progressBarForeground.CurrentScale = 1.6f;
            // The foreground starts at zero width and only grows through SetProgress.
            progressBarForeground.VectorScale = new Vector2(0, height);
            progressBarForeground.Additive = true;
            spriteManager.Add(progressBarForeground);
        }

        internal virtual void SetProgress(float progress)
        {
            // With length 170, progress 0.5 gives width 85, 1.3 clamps to 170, and -0.2 clamps to
            // 0.
            progressBarForeground.VectorScale = new Vector2(MathHelper.Clamp(progress, 0, 1) * length, height);
        }

        public virtual void Dispose()
        {
            return;
        }

        internal virtual void Draw()
        {
            return;
        }
    }
}
