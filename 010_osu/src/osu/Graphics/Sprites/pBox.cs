/*
 * A filled rectangle: the white pixel stretched to a size and tinted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Sprites
{
    internal class pBox : pSprite
    {
        internal pBox(Vector2 position, Vector2 size, float depth, Color colour)
            : base(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, position, depth, true, colour)
        {
            VectorScale = size;
        }
    }
}
