/*
 * A checkbox with its label: a box that is filled when checked, and the text beside it. A click
 * on either toggles it and reports the new status through OnCheckChanged; SetStatusQuietly
 * changes it without a report.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal delegate void CheckboxCheckedDelegate(object sender, bool status);

    internal class pCheckbox
    {
        private static readonly Color colourChecked = new Color(236, 117, 140);
        private static readonly Color colourUnchecked = new Color(60, 60, 60);

        internal List<pSprite> SpriteCollection = new List<pSprite>();
        internal event CheckboxCheckedDelegate OnCheckChanged;
        internal object Tag;

        private readonly pSprite box;
        private readonly pText text;
        private bool isChecked;
        private bool enabled = true;
        private readonly pCheckboxStyle? style;

        internal pCheckbox(SpriteManager spriteManager, string text, float scale, Vector2 position, float depth, bool isChecked)
        {
            this.isChecked = isChecked;

            box = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.CentreLeft, ClockTypes.Game, position + new Vector2(0, 8 * scale), depth, true, Color.White)
            {
                VectorScale = new Vector2(12, 12) * scale,
                UseVectorScale = true,
                IsClickable = true
            };
            this.text = new pText(text, 12 * scale, position + new Vector2(20 * scale, 1), depth, true, Color.White)
            {
                IsClickable = true
            };

            box.OnClick += toggle;
            this.text.OnClick += toggle;

            SpriteCollection.Add(box);
            SpriteCollection.Add(this.text);
            updateBox();

            spriteManager?.Add(SpriteCollection);
        }

        internal pCheckbox(SpriteManager spriteManager, string text, Vector2 position, float depth, bool isChecked)
            : this(spriteManager, text, 1, position, depth, isChecked)
        {
        }

        /// <summary>
        /// A checkbox drawn with the style's checked and unchecked textures, colours, font and text offset.
        /// </summary>
        internal pCheckbox(SpriteManager spriteManager, string text, Vector2 position, float depth, bool isChecked, pCheckboxStyle style)
            : this(spriteManager, text, 1, position, depth, isChecked)
        {
            this.style = style;
            box.UseVectorScale = false;
            this.text.Position = position + style.TextOffset;
            this.text.CurrentColour = style.TextColor;
            if (style.FontFace != null)
                this.text.FontFace = style.FontFace;
            updateBox();
        }

        internal pCheckbox(string text, Vector2 position, float depth, bool isChecked)
            : this(null, text, 1, position, depth, isChecked)
        {
        }

        internal bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                SetStatusQuietly(value);
                OnCheckChanged?.Invoke(this, isChecked);
            }
        }

        internal void SetStatusQuietly(bool status)
        {
            isChecked = status;
            updateBox();
        }

        internal bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                box.IsClickable = text.IsClickable = value;
                text.CurrentColour = value ? Color.White : Color.Gray;
            }
        }

        internal bool Hovering => box.Hovering || text.Hovering;

        internal string Tooltip
        {
            get => box.ToolTip;
            set => box.ToolTip = text.ToolTip = value;
        }

        internal void Show()
        {
            foreach (pSprite p in SpriteCollection)
                p.FadeIn(100);
        }

        internal void Hide()
        {
            foreach (pSprite p in SpriteCollection)
                p.FadeOut(100);
        }

        internal void Hide(bool instant)
        {
            if (!instant)
            {
                Hide();
                return;
            }

            foreach (pSprite p in SpriteCollection)
            {
                p.Transformations.Clear();
                p.CurrentAlpha = 0;
            }
        }

        private void toggle(object sender, EventArgs e)
        {
            if (enabled)
                Checked = !Checked;
        }

        private void updateBox()
        {
            float alpha = box.CurrentAlpha;
            box.CurrentColour = isChecked ? colourChecked : colourUnchecked;
            if (style is pCheckboxStyle s)
            {
                box.Texture = isChecked ? s.TextureChecked : s.TextureUnchecked;
                box.CurrentScale = isChecked ? s.CheckedScaleFactor : s.UncheckedScaleFactor;
                box.CurrentColour = s.BoxColor;
                box.SpriteEffect = s.SpriteEffect;
            }
            box.CurrentAlpha = alpha;
        }
    }
}
