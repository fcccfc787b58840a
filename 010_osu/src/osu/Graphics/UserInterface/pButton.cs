/*
 * A coloured button with a caption: a box of the given size with its text centred on it, black on a
 * near-white box and white on any other. Hovering lightens the box, clicking it runs the button's
 * action; a disabled button is greyed and takes no clicks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics.Sprites;
using GeckoEngine.Helpers;

namespace osu.Graphics.UserInterface
{
    internal partial class pButton
    {
        internal enum ButtonStyle
        {
            Disabled,
            Classic,
            Modern
        }

        internal enum ButtonTheme
        {
            Classic,
            Modern
        }

        internal List<pSprite> SpriteCollection = new List<pSprite>();
        internal bool SoundsEnabled = true;

        private readonly pSprite box;
        private readonly pText text;
        private readonly Color colour;
        private bool enabled = true;

        internal pButton(string text, Vector2 position, Vector2 size, float depth, Color colour, EventHandler action, bool textBold = true, bool textShadow = false, float? textSize = null, bool exactCoordinates = false)
        {
            this.colour = colour;

            box = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, position, depth, true, colour)
            {
                VectorScale = size,
                UseVectorScale = true,
                IsClickable = true,
                ExactCoordinates = exactCoordinates,
                HoverEffect = new Transformation(colour, ColourHelper.Lighten(colour, 0.3f), 0, 100)
            };
            box.OnClick += (sender, e) =>
            {
                if (!enabled)
                    return;
                if (SoundsEnabled)
                    AudioEngine.PlaySample(@"click-short-confirm");
                action?.Invoke(this, e);
            };

            this.text = new pText(text, textSize ?? Math.Min(14, size.Y * 0.6f), position + size / 2, depth + 0.0001f, true, Color.White)
            {
                OriginType = OriginTypes.Centre,
                TextColour = colour.R + colour.G + colour.B > 700 ? Color.Black : Color.White,
                TextBold = textBold,
                TextShadow = textShadow,
                ExactCoordinates = exactCoordinates
            };

            SpriteCollection.Add(box);
            SpriteCollection.Add(this.text);
        }

        internal string Text
        {
            get => text.Text;
            set => text.Text = value;
        }

        internal bool TextShadow
        {
            get => text.TextShadow;
            set => text.TextShadow = value;
        }

        internal string ToolTip
        {
            get => box.ToolTip;
            set => box.ToolTip = value;
        }

        internal bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                box.IsClickable = value;
                box.StartColour = value ? colour : ColourHelper.Darken(colour, 0.5f);
                box.CurrentColour = box.StartColour;
            }
        }
    }
}
