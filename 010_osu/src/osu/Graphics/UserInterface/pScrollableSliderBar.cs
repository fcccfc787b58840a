/*
 * Slider bar inside a scrollable area, whose hit box and value are worked out in screen space: the
 * area's view offset is subtracted from the bar's position, scaled by the window ratio and shifted
 * by the view's origin. Handlers on the shared MouseManager events capture a drag begun over the
 * bar and map mouse X to a value; Dispose must run to detach them, or the static events keep
 * calling this instance.
 */
using System;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using osu.Input;

namespace osu.Graphics.UserInterface
{
    internal class pScrollableSliderBar : pSliderBar
    {
        private readonly pScrollableArea scrollableArea;

        public pScrollableSliderBar(SpriteManager spriteManager, double min, double max, double initial, Vector2 position, int length, pScrollableArea scrollableArea)
            : base(spriteManager, min, max, initial, position, length, SliderColorScheme.White, ImageStyle.SeekbarOver)
        {
            this.scrollableArea = scrollableArea;

            DraggingEnabled = false;

            MouseManager.OnClick += OnClick_Fix;
            MouseManager.OnDrag += OnDrag_Fix;
            MouseManager.OnEndDrag += OnEndDrag_Fix;
        }

        override internal Rectangle activeRectangle
        {
            get
            {
                Vector2 localPosition = position - scrollableArea.SpriteManager.ViewOffset;
                osu.Graphics.Primitives.RectangleF view = scrollableArea.SpriteManager.ViewRectangleScaled;

                int x = (int)(view.X + localPosition.X * GameBase.WindowRatio);
                // The band starts 10 units above the bar's y and is 20 tall before scaling; e.g.
                // ratio 1.5, view origin (0,0) and local position (100,50) give x 150, y 60 and
                // height 30.
                int y = (int)(view.Y + (localPosition.Y - 10) * GameBase.WindowRatio);
                int width = (int)(this.length * GameBase.WindowRatio);
                int height = (int)(20 * GameBase.WindowRatio);

                return new Rectangle(x, y, width, height);
            }
        }

        private void OnEndDrag_Fix(object sender, EventArgs e)
        {
            captured = false;
            dragcaught = false;
        }

        private bool OnDrag_Fix(object sender, EventArgs e)
        { 
            if (!Visible) return false;

            // Capture happens only on the first drag event of a gesture, so a drag that began
            // elsewhere and slides onto the bar is not picked up; OnEndDrag_Fix clears both flags
            // for the next gesture.
            if (!dragcaught && hovering && !captured && GameBase.IsActive && Visible)
            {
                captured = true;
            }

            dragcaught = true;

            if (captured)
            {
                DoPositionUpdate_ScrollAware();
                return true;
            }

            return false;
        }

        private void OnClick_Fix(object sender, EventArgs e)
        {
            if (MouseManager.MouseDown && hovering)
            {
                DoPositionUpdate_ScrollAware();
            }
        }

        private void DoPositionUpdate_ScrollAware()
        {
            osu.Graphics.Primitives.RectangleF view = scrollableArea.SpriteManager.ViewRectangleScaled;
            Vector2 localPosition = position - scrollableArea.SpriteManager.ViewOffset;

            float baseX = (float)(view.X + localPosition.X * GameBase.WindowRatio);

            float width = activeRectangle.Width;
            float mouseX = MouseManager.MousePoint.X;

            float p = 0; //percentage
            // Guards against dividing by zero; e.g. baseX 150, width 300 and mouse X 300 give p
            // 0.5, while a mouse left or right of the bar clamps p to 0 or 1.
            if (width > 0)
            {
                p = Math.Max(0, Math.Min(1, (mouseX - baseX) / width));
            }

            double newValue = min + (p * (max - min));

            SetValue(newValue, false);
        }

        internal virtual void Dispose()
        {
            MouseManager.OnClick -= OnClick_Fix;
            MouseManager.OnDrag -= OnDrag_Fix;
            MouseManager.OnEndDrag -= OnEndDrag_Fix;

            base.Dispose();
        }
    }
}
