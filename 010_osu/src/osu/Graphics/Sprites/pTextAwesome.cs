using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Sprites
{
    /// <summary>
    /// One glyph of the FontAwesome icon font as a centred white text sprite, like pTextAwesome2016.
    /// </summary>
    internal class pTextAwesome : pText
    {
        internal pTextAwesome(FontAwesome symbol, float size, Vector2 position)
            : base(((char)symbol).ToString(), size, position, 1, true, Color.White)
        {
            FontFace = Constants.General.FONT_FACE_AWESOME;
            OriginType = OriginTypes.Centre;
        }
    }
}
