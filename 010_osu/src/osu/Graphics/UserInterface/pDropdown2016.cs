/*
 * A dropdown that restyles its inherited main box with a chosen font face, a half-transparent
 * black background and the secondary skin colour for highlights. Each option is built as a padded
 * text row paired with a hidden chevron icon. AddOption wires click and hover only for enabled
 * options, then registers both sprites in the option list, the sprite collection and, when
 * present, the sprite manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Constants;
using osu.Graphics.Sprites;
using osu.Graphics.Renderers;
using osu.Graphics.Skinning;
using Zallevan.Engine.Graphics.Font;

namespace osu.Graphics.UserInterface
{
    internal class pDropdown2016 : pDropdown2014
    {
        /// <summary>
        /// Defaults are width 118, depth 0.98 and not reversed.
        /// </summary>
        internal pDropdown2016(SpriteManager spriteManager, string initialText, Vector2 position) : this(spriteManager, initialText, position, 118, 0.98F, false) { }
        internal pDropdown2016(SpriteManager spriteManager, string initialText, Vector2 position, bool reverse) : this(spriteManager, initialText, position, 118, 0.98F, reverse) { }
        internal pDropdown2016(SpriteManager spriteManager, string initialText, Vector2 position, float width, float depth) : this(spriteManager, initialText, position, width, depth, false) { }
        internal pDropdown2016(SpriteManager spriteManager, string initialText, Vector2 position, float width, float depth, bool reverse, bool centre = false)
            : base(spriteManager, initialText, position, width, depth, reverse, centre)
        {
            spriteMainBox.FontFace              = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : General.FONT_FACE_EXO_MEDIUM;
            // Alpha 128 of 255 gives roughly half-transparent black.
            spriteMainBox.BackgroundColour      = new Color(0, 0, 0, 128);
            HighlightColour                     = SkinManager.NEW_SKIN_COLOUR_SECONDARY;
        }

        internal override pSprite AddOption(string text, object value, int tagNumeric, Color bgColour, bool enabled = true)
        {
            // Row text is one size smaller than the main box; the row sits at depth +0.003 and its
            // arrow one step further at +0.004.
            pText pt = new pText2016(text, spriteMainBox.TextSize - 1,
                                 boxOffset,
                                 new Vector2(width + 2, 17), Depth + 0.003f, true, Color.TransparentWhite, true)
            {
                FontFace                = ConfigManager.sOverrideSelectedFont ? pText.DefaultFontFace : General.FONT_FACE_EXO_MEDIUM,
                TextAlignment           = CentreText ? TextAlignment.Centre : TextAlignment.Left,
                BackgroundColour        = bgColour,
                Bypass                  = true
            };

            // The chevron starts fully transparent, so it is invisible when added.
            pText arrow = new pTextAwesome(FontAwesome.chevron_right, 10, boxOffset + new Vector2(6, 9))
            {
                Depth                   = Depth + 0.004f,
                StartColour             = Color.TransparentBlack,
                CurrentAlpha            = 0,
                TextShadow              = false
            };

            pt.BackgroundColour         = bgColour;
            pt.Padding                  = new Vector2(12, 3);
            pt.Bypass                   = true;
            arrow.Bypass                = true;

            // Disabled options get no click handler, tag or hover priority, so they show but do
            // nothing when clicked.
            if (enabled)
            {
                // Clickability copies the dropdown's enabled state at the moment the option is
                // added.
                pt.IsClickable          = _enabled;
                pt.ClickRequiresConfirmation = true;
                pt.OnClick              += optionClicked;

                // Enabled options with a null value stay clickable but get no hover effect.
                if (value != null)
                {
                    pt.OnHover          += HoverGainedEffect;
                    pt.OnHoverLost      += HoverLostEffect;
                }

                pt.Tag                  = value;
                pt.TagNumeric           = tagNumeric;
                pt.HoverPriority        = -1000;
            }

            // Sprites are added in pairs, so each option contributes its row followed by its
            // arrow.
            OptionsSprites.Add(pt);
            OptionsSprites.Add(arrow);

            SpriteCollection.Add(pt);
            SpriteCollection.Add(arrow);

            if (spriteManager != null)
            {
                spriteManager.Add(pt);
                spriteManager.Add(arrow);
            }

            // Callers get the text row, not the arrow.
            return pt;
        }
    }
}
