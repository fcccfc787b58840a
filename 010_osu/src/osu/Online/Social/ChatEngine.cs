/*
 * The chat overlay. Its sprites share the game's overlay layer, which draws above every screen.
 */
using osu.Graphics.Sprites;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        internal static SpriteManager spriteManager => GameBase.spriteManagerOverlay;
    }
}
