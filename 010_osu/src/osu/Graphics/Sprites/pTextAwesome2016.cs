/*
 * Wraps one glyph from an icon font as a centred white text sprite. Each class casts its symbol
 * enum value straight to a char, so the enum's numeric value is the code point. It passes that
 * one-character string to pText, then swaps the font face so the character renders from the icon
 * font. The four classes differ only in the symbol enum and the font face constant, and TextShadow
 * maps a bool onto the inherited Shadow setting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Renderers;
using osu.Helpers;
using ShadowType = Zallevan.Engine.Graphics.Font.FontShadowType;

namespace osu.Graphics.Sprites
{
    /// <summary>
    /// Our font awesome adaptation to pText.
    /// </summary>
    internal class pTextAwesome2016 : pText
    {
        internal pTextAwesome2016(FontAwesome2016 symbol, float size, Vector2 position)
            : base(((char)symbol).ToString(), size, position, 1, true, Color.White)
        {
            // This replaces whatever face the base constructor set, so the code point is drawn
            // from the icon font rather than as a letter.
            FontFace = Constants.General.FONT_FACE_AWESOME2016;
            OriginType = OriginTypes.Centre;
        }

        internal bool TextShadow
        {
            // This reads true only for ShadowType.Normal, so any other shadow type reads as false,
            // and setting false always replaces it with None.
            get => Shadow == ShadowType.Normal;
            set => Shadow = value ? ShadowType.Normal : ShadowType.None;
        }
    }

    /// <summary>
    /// Our osuicons font adaption to pText.
    /// </summary>
    internal class pTextOsu : pText
    {
        internal pTextOsu(FontOsu symbol, float size, Vector2 position)
          : base(((char)symbol).ToString(), size, position, 1, true, Color.White)
        {
            FontFace = Constants.General.FONT_FACE_OSU;
            OriginType = OriginTypes.Centre;
        }

        internal bool TextShadow
        {
            get => Shadow == ShadowType.Normal;
            set => Shadow = value ? ShadowType.Normal : ShadowType.None;
        }
    }

    /// <summary>
    /// Our osuicons font 2016 adaption to pText.
    /// </summary>
    internal class pTextOsu2016 : pText
    {
        internal pTextOsu2016(FontOsu2016 symbol, float size, Vector2 position)
            : base(((char)symbol).ToString(), size, position, 1, true, Color.White)
        {
            FontFace = Constants.General.FONT_FACE_OSU2016;
            OriginType = OriginTypes.Centre;
        }

        internal bool TextShadow
        {
            get => Shadow == ShadowType.Normal;
            set => Shadow = value ? ShadowType.Normal : ShadowType.None;
        }
    }

    /// <summary>
    /// Our osuicons font 2024 adaption to pText.
    /// </summary>
    internal class pTextOsu2024 : pText
    {
        internal pTextOsu2024(FontOsu2024 symbol, float size, Vector2 position)
            : base(((char)symbol).ToString(), size, position, 1, true, Color.White)
        {
            FontFace = Constants.General.FONT_FACE_OSU2024;
            OriginType = OriginTypes.Centre;
        }

        internal bool TextShadow
        {
            get => Shadow == ShadowType.Normal;
            set => Shadow = value ? ShadowType.Normal : ShadowType.None;
        }
    }
}
