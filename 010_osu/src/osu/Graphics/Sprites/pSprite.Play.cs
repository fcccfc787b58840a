/*
 * What the player asks of its sprites: staying bright when their layer is dimmed, the width of the whole
 * texture (the HP bar shows a share of it), and the area the sprite covers in its field.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        internal bool DimImmune;

        internal int Width => texture?.Width ?? 0;

        internal Rectangle Rectangle
        {
            get
            {
                float dpi = texture?.DpiScale ?? 1;
                Vector2 size = new Vector2(DrawWidth, DrawHeight) / dpi * CurrentScale;
                Vector2 topLeft = CurrentPosition - OriginPosition / dpi * CurrentScale;
                return new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)size.X, (int)size.Y);
            }
        }
    }
}
