/*
 * A player's place on the multiplayer scoreboard: a background with their name and their latest score and
 * combo (Frame); its sprites move together.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Play.Components
{
    internal class ScoreboardEntry
    {
        internal readonly string name;
        internal readonly pSprite spriteBackground;
        internal readonly bScoreFrame Frame;
        private readonly List<KeyValuePair<pSprite, Vector2>> sprites = new List<KeyValuePair<pSprite, Vector2>>();

        internal ScoreboardEntry(string name, bScoreFrame frame, SpriteManager spriteManager)
        {
            this.name = name;
            Frame = frame;
            spriteBackground = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.5f, true, Color.White);
            Add(spriteBackground, Vector2.Zero, spriteManager);
            Add(new pText(name, 12, Vector2.Zero, Vector2.Zero, 0.52f, true, Color.White, false), new Vector2(40, 4), spriteManager);
            Add(new pText($"{frame.totalScore:N0} ({frame.maxCombo}x)", 10, Vector2.Zero, Vector2.Zero, 0.52f, true, Color.White, false), new Vector2(40, 20), spriteManager);
        }

        /// <summary>
        /// Adds a sprite that keeps its offset from the background.
        /// </summary>
        protected void Add(pSprite sprite, Vector2 offset, SpriteManager spriteManager)
        {
            sprites.Add(new KeyValuePair<pSprite, Vector2>(sprite, offset));
            spriteManager.Add(sprite);
        }

        /// <summary>
        /// Moves the entry's background to a position, at once or over half a second; with fade the entry also
        /// fades in there.
        /// </summary>
        internal void MoveTo(Vector2 position, bool instant, bool fade)
        {
            foreach (KeyValuePair<pSprite, Vector2> s in sprites)
            {
                s.Key.MoveTo(position + s.Value, instant ? 0 : 500, EasingTypes.Out);
                if (fade)
                    s.Key.FadeInFromZero(500);
            }
        }
    }
}
