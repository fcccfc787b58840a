/*
 * A slider: a track of the given length with a knob on it, for a value between min and max. A
 * click on the track or a drag that began there moves the knob under the mouse and sets the value
 * in proportion, clamped to the ends (only while its manager shows it); while it has KeyboardControl, the left and right keys step
 * it by KeyboardStep. Each change the user makes is reported through ValueChanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Input.Handlers;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace osu.Graphics.UserInterface
{
    internal partial class pSliderBar
    {
        internal enum SliderColorScheme
        {
            White
        }

        internal enum ImageStyle
        {
            SeekbarOver,
            SeekbarOverHexis
        }

        internal enum TrackStyle
        {
            Line,
            HueGradient
        }

        internal List<pSprite> SpriteCollection = new List<pSprite>();
        internal event EventHandler ValueChanged;

        internal double min;
        internal double max;
        internal double current;
        internal Vector2 position;
        internal int length;

        internal pSprite knob;
        private readonly pSprite line;
        private readonly SpriteManager spriteManager;

        internal bool DraggingEnabled = true;
        internal bool KeyboardControl;
        internal double KeyboardStep = 1;
        internal bool Enabled = true;

        internal bool hovering;
        internal bool captured;
        internal bool dragcaught;

        private bool visible = true;

        internal pSliderBar(SpriteManager spriteManager, double min, double max, double initial, Vector2 position, int length,
            SliderColorScheme colorScheme = SliderColorScheme.White, ImageStyle imageStyle = ImageStyle.SeekbarOver, TrackStyle? trackStyle = null, int lineWidth = 1)
        {
            this.spriteManager = spriteManager;
            this.min = min;
            this.max = max;
            this.position = position;
            this.length = length;
            current = Math.Max(min, Math.Min(max, initial));

            line = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.CentreLeft, ClockTypes.Game, position, 0.95f, true, Color.White)
            {
                VectorScale = new Vector2(length, Math.Max(1, lineWidth)),
                UseVectorScale = true
            };
            knob = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, position, 0.96f, true, Color.White)
            {
                VectorScale = new Vector2(imageStyle == ImageStyle.SeekbarOverHexis ? 4 : 6, 14),
                UseVectorScale = true
            };

            SpriteCollection.Add(line);
            SpriteCollection.Add(knob);
            updateKnob();

            spriteManager?.Add(SpriteCollection);

            MouseManager.OnClick += onClick;
            MouseManager.OnDrag += onDrag;
            MouseManager.OnEndDrag += onEndDrag;
            KeyboardHandler.OnKeyRepeat += onKey;
        }

        internal Color lineColour
        {
            get => line.StartColour;
            set => line.StartColour = line.CurrentColour = value;
        }

        internal double Value => current;

        internal string ToolTip
        {
            get => knob.ToolTip;
            set => knob.ToolTip = value;
        }

        internal string Tooltip
        {
            get => ToolTip;
            set => ToolTip = value;
        }

        internal bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                foreach (pSprite p in SpriteCollection)
                    p.Bypass = !value;
            }
        }

        /// <summary>
        /// The track's area in window pixels, a little taller than the track so the knob is easy to catch.
        /// </summary>
        internal virtual Rectangle activeRectangle
        {
            get
            {
                Vector2 topLeft = line.FieldToWindow(position - new Vector2(0, 10), spriteManager?.WidescreenAware ?? false);
                return new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)(length * GameBase.WindowRatio), (int)(20 * GameBase.WindowRatio));
            }
        }

        /// <summary>
        /// Sets the value, clamped to the ends; a silent change is not reported.
        /// </summary>
        internal void SetValue(double value, bool silent)
        {
            value = Math.Max(min, Math.Min(max, value));
            if (value == current)
                return;

            current = value;
            updateKnob();

            if (!silent)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void KillCapture()
        {
            captured = false;
            dragcaught = false;
        }

        private void updateKnob()
        {
            double p = max > min ? (current - min) / (max - min) : 0;
            knob.CurrentPosition = position + new Vector2((float)(p * length), 0);
        }

        private void updateHover()
        {
            Rectangle r = activeRectangle;
            Vector2 m = MouseManager.MousePosition;
            hovering = visible && Enabled && (spriteManager == null || spriteManager.Shows(line)) && m.X >= r.Left && m.X < r.Right && m.Y >= r.Top && m.Y < r.Bottom;
        }

        private void setFromMouse()
        {
            Rectangle r = activeRectangle;
            double p = r.Width > 0 ? Math.Max(0, Math.Min(1, (MouseManager.MousePosition.X - r.X) / r.Width)) : 0;
            SetValue(min + p * (max - min), false);
        }

        private void onClick(object sender, EventArgs e)
        {
            updateHover();
            if (!DraggingEnabled || !hovering)
                return;

            captured = true;
            setFromMouse();
        }

        private bool onDrag(object sender, EventArgs e)
        {
            if (!DraggingEnabled || !captured || !visible || !Enabled)
                return false;

            dragcaught = true;
            setFromMouse();
            return true;
        }

        private void onEndDrag(object sender, EventArgs e)
        {
            KillCapture();
        }

        private bool onKey(object sender, Keys key, bool first)
        {
            if (!KeyboardControl || !visible || !Enabled)
                return false;

            switch (key)
            {
                case Keys.Left:
                    SetValue(current - KeyboardStep, false);
                    return true;
                case Keys.Right:
                    SetValue(current + KeyboardStep, false);
                    return true;
            }

            return false;
        }

        internal void Dispose()
        {
            MouseManager.OnClick -= onClick;
            MouseManager.OnDrag -= onDrag;
            MouseManager.OnEndDrag -= onEndDrag;
            KeyboardHandler.OnKeyRepeat -= onKey;
        }
    }
}
