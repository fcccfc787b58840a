/*
 * The catcher of the fruits mode: it walks along its line near the bottom of the field, left and right with
 * the arrow keys, twice as fast with Shift held, and catches what falls within half its width of its centre.
 * It is as wide as 106 units at a middle circle size, narrower for smaller circles. Its art is the skin's
 * fruit-catcher-galdarex, the plate on the line, or a placeholder bar. In a replay it follows the replay's
 * cursor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Input.Handlers;

namespace osu.GameModes.Play.Rulesets.Catch
{
    internal class Catcher
    {
        internal const float Y = 340;
        internal const float Speed = 1;

        internal float X = 256;
        internal pSprite Sprite;
        private int lastTime = int.MinValue;

        internal static float Width => 106 * HitObjectManager.HitObjectRadius / 32;

        internal bool Catches(float x)
        {
            return Math.Abs(x - X) <= Width / 2;
        }

        /// <summary>
        /// Walks for the audio time gone since the last frame by the keys held now.
        /// </summary>
        internal void Update(SpriteManager spriteManager)
        {
            if (Sprite == null)
            {
                pTexture art = HitCircleOsu.SkinArt(@"fruit-catcher-galdarex");
                Sprite = new pSprite(art ?? GameBase.WhitePixel, FieldTypes.Gamefield, art != null ? OriginTypes.TopCentre : OriginTypes.Centre, ClockTypes.Audio, new Vector2(X, Y), 0.8f, true, Color.White);
                Sprite.UseVectorScale = true;
                Sprite.VectorScale = art != null ? new Vector2(Width * art.DpiScale / art.Width) : new Vector2(Width, 12);
                spriteManager.Add(Sprite);
            }

            int time = AudioEngine.Time;
            int elapsed = lastTime == int.MinValue ? 0 : Math.Max(0, Math.Min(time - lastTime, 100));
            lastTime = time;

            int direction = (KeyboardHandler.IsKeyDown(Keys.Right) ? 1 : 0) - (KeyboardHandler.IsKeyDown(Keys.Left) ? 1 : 0);
            float speed = InputHandler.ShiftPressed ? Speed * 2 : Speed;
            X = MathHelper.Clamp(X + direction * speed * elapsed, 0, 512);
            // A replay (or autoplay) moves the catcher with its cursor.
            if (InputManager.ReplayMode)
                X = MathHelper.Clamp(GameBase.DisplayToGamefieldX(InputManager.CursorPosition.X), 0, 512);
            Sprite.CurrentPosition = new Vector2(X, Y);
        }
    }
}
