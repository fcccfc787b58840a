/*
 * Whether an overlay's sprites take mouse clicks, as the realtime pp counter's overlay sets it.
 */
namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        internal bool HandleOverlayInput
        {
            get => HandleMouseClicks;
            set => HandleMouseClicks = value;
        }
    }
}
