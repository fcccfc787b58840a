using osu.Graphics.Sprites;

namespace osu.Input
{
    internal static partial class InputManager
    {
        /// <summary>
        /// Whether a sprite took the latest click.
        /// </summary>
        internal static bool LastClickHandled => SpriteManager.ClickHandledSprite != null;
    }
}
