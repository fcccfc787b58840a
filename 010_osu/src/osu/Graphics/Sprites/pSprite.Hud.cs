/*
 * What the HUD pieces ask of a sprite: where its current position lies in the window, in pixels.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        internal Vector2 CurrentPositionScaled => FieldToWindow(CurrentPosition, false);
    }
}
