using osu.Graphics.Sprites;

namespace osu.GameModes.Play
{
    internal partial class Player
    {
        /// <summary>
        /// The layer the pause screen is drawn in, which the visual settings fade as they open.
        /// </summary>
        internal SpriteManager spriteManagerPauseScreen => spriteManager;
    }
}
