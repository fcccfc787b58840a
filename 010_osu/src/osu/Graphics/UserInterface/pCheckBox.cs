/*
 * Defines the appearance record for checkboxes and radio buttons, and a set of named presets for
 * it. Each preset property builds a fresh struct on every read, calling SkinManager.LoadPermanent
 * with fixed texture names for the checked and unchecked states. Because the struct is a value
 * type, callers get their own copy and changing it does not alter later reads. For several presets
 * the font is chosen from configuration at read time, so a preset read after sOverrideSelectedFont
 * changes reflects the new setting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Play;
using osu.Graphics.Primitives;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common.Helpers;
using System.Linq;
using osu.Configuration;
using osu.Constants;

namespace osu.Graphics.UserInterface
{
    /// <summary>
    /// A class defining the style of a checkbox or radio button
    /// </summary>
    public struct pCheckboxStyle
    {
        /// <summary>
        /// Texture to show when the radio button is checked
        /// </summary>
        public pTexture TextureChecked;

        /// <summary>
        /// Texture to show when the radio button is unchecked
        /// </summary>
        public pTexture TextureUnchecked;

        /// <summary>
        /// Color to tint the check box
        /// </summary>
        public Color BoxColor;

        /// <summary>
        /// The color of the text to show next to the box
        /// </summary>
        public Color TextColor;

        /// <summary>
        /// The font to use for rendering the text next to the box
        /// Null will use the default font of the internal pText
        /// </summary>
        public string FontFace;

        /// <summary>
        /// The factor by which the box is scaled when checked
        /// </summary>
        public float CheckedScaleFactor;

        /// <summary>
        /// The factor by which the box is scaled when unchecked
        /// </summary>
        public float UncheckedScaleFactor;

        /// <summary>
        /// Whether there is a mirroring effect applied to the sprite
        /// </summary>
        public SpriteEffects SpriteEffect;

        /// <summary>
        /// The offset of the text from the check box
        /// </summary>
        public Vector2 TextOffset;

        /// <summary>
        /// A struct with its values initialized to default settings
        /// </summary>
        public static pCheckboxStyle Default => new pCheckboxStyle()
        {
            TextureChecked = SkinManager.LoadPermanent("checkbox-checked"),
            TextureUnchecked = SkinManager.LoadPermanent("checkbox-unchecked"),
            BoxColor = Color.White,
            TextColor = Color.White,
            FontFace = null,
            CheckedScaleFactor = 1.1f,
            UncheckedScaleFactor = 0.9f,
            SpriteEffect = SpriteEffects.None,
            TextOffset = new Vector2(20, 1)
        };
    }

    /// <summary>
    /// Named presets for pCheckboxStyle. All of them use white text and a text offset of 20 on X.
    /// Only FX flips the sprite horizontally. All except the two FloppyBord presets scale the box
    /// to 1.1 when checked and 0.9 when unchecked.
    /// </summary>
    public static class pCheckboxStyles
    {
        /// <summary>
        /// Uses the ovalfx textures mirrored horizontally. When sOverrideSelectedFont is set, the
        /// font is pText.DefaultFontFace; otherwise it is General.FONT_FACE_NEW_DEFAULT.
        /// </summary>
        public static pCheckboxStyle FX
        {
            get
            {
                // Nothing is cached here: textures are requested and the font condition is
                // evaluated again on each read of the property.
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("ovalfx-full"),
                    TextureUnchecked = SkinManager.LoadPermanent("ovalfx-empty"),
                    BoxColor = Color.White,
                    TextColor = Color.White,
                    FontFace = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : General.FONT_FACE_NEW_DEFAULT,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.FlipHorizontally,
                    TextOffset = new Vector2(20, 1)
                };
            }
        }

        /// <summary>
        /// Same layout and font rule as FX, without the flip, using the ovalaeris textures and a
        /// box tint of (255, 145, 0).
        /// </summary>
        public static pCheckboxStyle Aeris
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("ovalaeris-full"),
                    TextureUnchecked = SkinManager.LoadPermanent("ovalaeris-empty"),
                    BoxColor = new Color(255, 145, 0),
                    TextColor = Color.White,
                    FontFace = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : General.FONT_FACE_NEW_DEFAULT,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 1)
                };
            }
        }

        /// <summary>
        /// Shares the box tint (236, 117, 140) with Stable. It differs from Stable in its oval
        /// textures and in the font used when no override is set, which is
        /// General.FONT_FACE_EXO_MEDIUM instead of General.FONT_FACE_NEW_DEFAULT.
        /// </summary>
        public static pCheckboxStyle Lazer
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("oval-full"),
                    TextureUnchecked = SkinManager.LoadPermanent("oval-empty"),
                    BoxColor = new Color(236, 117, 140),
                    TextColor = Color.White,
                    FontFace = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : General.FONT_FACE_EXO_MEDIUM,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 1)
                };
            }
        }

        /// <summary>
        /// Uses the circle2014 textures with tint (236, 117, 140). The font follows the same
        /// override rule as FX, falling back to General.FONT_FACE_NEW_DEFAULT.
        /// </summary>
        public static pCheckboxStyle Stable
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("circle2014-full"),
                    TextureUnchecked = SkinManager.LoadPermanent("circle2014-empty"),
                    BoxColor = new Color(236, 117, 140),
                    TextColor = Color.White,
                    FontFace = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : General.FONT_FACE_NEW_DEFAULT,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 1)
                };
            }
        }


        /// <summary>
        /// FontFace is null here, so the text keeps the pText default regardless of
        /// sOverrideSelectedFont. Classic and both Legacy presets do the same. Otherwise it matches
        /// Classic apart from the checkbox2013 texture names.
        /// </summary>
        public static pCheckboxStyle Classic2013
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("checkbox2013-checked"),
                    TextureUnchecked = SkinManager.LoadPermanent("checkbox2013-unchecked"),
                    BoxColor = Color.White,
                    TextColor = Color.White,
                    FontFace = null,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 1)
                };
            }
        }

        /// <summary>
        /// Field for field identical to pCheckboxStyle.Default, with the same checkbox-checked and
        /// checkbox-unchecked textures, white tint, null font, 1.1 and 0.9 scales, no flip and
        /// offset (20, 1).
        /// </summary>
        public static pCheckboxStyle Classic
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("checkbox-checked"),
                    TextureUnchecked = SkinManager.LoadPermanent("checkbox-unchecked"),
                    BoxColor = Color.White,
                    TextColor = Color.White,
                    FontFace = null,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 1)
                };
            }

        }


        /// <summary>
        /// Same values as Classic; only the checkbox20082 texture names differ.
        /// </summary>
        public static pCheckboxStyle Legacy20082
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("checkbox20082-checked"),
                    TextureUnchecked = SkinManager.LoadPermanent("checkbox20082-unchecked"),
                    BoxColor = Color.White,
                    TextColor = Color.White,
                    FontFace = null,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 1)
                };
            }
        }

        /// <summary>
        /// Same values as Classic; only the checkbox20081 texture names differ.
        /// </summary>
        public static pCheckboxStyle Legacy20081
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("checkbox20081-checked"),
                    TextureUnchecked = SkinManager.LoadPermanent("checkbox20081-unchecked"),
                    BoxColor = Color.White,
                    TextColor = Color.White,
                    FontFace = null,
                    CheckedScaleFactor = 1.1f,
                    UncheckedScaleFactor = 0.9f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 1)
                };
            }
        }

        /// <summary>
        /// Uses the fixed font General.FONT_FACE_04_03__ whatever sOverrideSelectedFont says. Both
        /// scale factors are 1, so the slider texture keeps its size when toggled. The text sits at
        /// 2.5 on Y, where most other presets use 1.
        /// </summary>
        public static pCheckboxStyle FloppyBord
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("floppybord-button-slider-checked"),
                    TextureUnchecked = SkinManager.LoadPermanent("floppybord-button-slider-unchecked"),
                    BoxColor = Color.White,
                    TextColor = Color.White,
                    FontFace = General.FONT_FACE_04_03__,
                    CheckedScaleFactor = 1f,
                    UncheckedScaleFactor = 1f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 2.5f)
                };
            }
        }

        /// <summary>
        /// Radio counterpart of FloppyBord, with the same fixed font and unit scales. Only the
        /// radio texture names and a text Y offset of 3 instead of 2.5 differ.
        /// </summary>
        public static pCheckboxStyle FloppyBordRadio
        {
            get
            {
                return new pCheckboxStyle
                {
                    TextureChecked = SkinManager.LoadPermanent("floppybord-button-radio-checked"),
                    TextureUnchecked = SkinManager.LoadPermanent("floppybord-button-radio-unchecked"),
                    BoxColor = Color.White,
                    TextColor = Color.White,
                    FontFace = General.FONT_FACE_04_03__,
                    CheckedScaleFactor = 1f,
                    UncheckedScaleFactor = 1f,
                    SpriteEffect = SpriteEffects.None,
                    TextOffset = new Vector2(20, 3)
                };
            }
        }

    }

}
