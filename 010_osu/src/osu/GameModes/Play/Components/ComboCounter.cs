/*
 * The combo of a play: the player's own (Player.hitCombo). A mode's counter draws it in its own sprites;
 * the counter made on the player leaves the drawing to the player.
 */
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Components
{
    public partial class ComboCounter
    {
        internal int hitCombo
        {
            get => Player.hitCombo;
            set => Player.hitCombo = value;
        }

        protected readonly SpriteManager spriteManager;

        internal ComboCounter(SpriteManager spriteManager)
        {
            this.spriteManager = spriteManager;
            InitializeSprites();
        }

        internal ComboCounter(Player player)
        {
        }
    }
}
