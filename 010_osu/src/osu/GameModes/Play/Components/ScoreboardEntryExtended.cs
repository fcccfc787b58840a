/*
 * A scoreboard entry with the player's avatar beside the name. The client draws no avatar pictures, so its
 * texture stays empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Play.Components
{
    internal class ScoreboardEntryExtended : ScoreboardEntry
    {
        internal readonly pSprite spriteAvatar;

        internal ScoreboardEntryExtended(string name, bScoreFrame frame, SpriteManager spriteManager)
            : base(name, frame, spriteManager)
        {
            spriteAvatar = new pSprite(null, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.51f, true, Color.White);
            Add(spriteAvatar, new Vector2(4, 4), spriteManager);
        }
    }
}
