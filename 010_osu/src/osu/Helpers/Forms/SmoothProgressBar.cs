/*
 * A Windows Forms progress bar whose fill eases toward the value instead of jumping. A 16 ms timer
 * moves the drawn fraction a tenth of the way to the target on each tick and repaints. While the
 * value is at or below the minimum, the bar stays full width and pulses its opacity on a sine
 * wave. Painting reads only the animated fraction, and Value is clamped into the Minimum–Maximum
 * range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace osu.Helpers.Forms
{
    public sealed class SmoothProgressBar : UserControl
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so its handler can change fields and call
        /// Invalidate directly.
        /// </summary>
        private Timer updateTimer = new Timer();
        /// <summary>
        /// Drawn fill fraction, which lags behind percent; OnPaint uses this value, not the real
        /// one.
        /// </summary>
        private float current;
        /// <summary>
        /// Pulse phase in radians; it is nonzero only after idle ticks, which is how the tick
        /// handler detects that idle has ended.
        /// </summary>
        private float cycle;
        private Color barColour = Color.FromArgb(255, 102, 170);

        private int max = 100, min = 0, val = 0;

        public SmoothProgressBar()
        {
            BackColor = Color.FromArgb(85, 85, 85);
            InitializeComponent();

            updateTimer.Interval = 16;
            updateTimer.Tick += new EventHandler(this.updateTimer_Tick);
            updateTimer.Start();

            DoubleBuffered = true;
        }

        /// <summary>
        /// For min 0, max 200 and value 50 this is 0.25.
        /// </summary>
        private float percent
        {
            get
            {
                return (val - min) / (float)(max - min);
            }
        }

        void updateTimer_Tick(object sender, EventArgs e)
        {
            // Idle: the phase advances 0.05 rad per tick, so one sine period takes about 126
            // ticks, roughly 2 s.
            if (percent <= 0)
            {
                cycle += 0.05f;
                current = 1;

                Invalidate();

                return;
            }

            // Within 0.005 of the target no more repaints are requested, so a settled bar stops
            // redrawing.
            if (Math.Abs(current - percent) > 0.005f)
            {
                // On the first tick after idle, the fill snaps to full or empty depending on the
                // pulse, and the phase is cleared so later ticks ease.
                if (cycle != 0)
                {
                    current = pulseAlpha > 0.5f ? 1 : 0;
                    cycle = 0;
                }
                else
                {
                    // Easing from 0 toward 1 gives 0.1, 0.19, 0.271, each step closing 10% of the
                    // remaining gap.
                    current = current * 0.9f + percent * 0.1f;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Clipping the negative half of the sine leaves the bar invisible for half of each pulse
        /// period.
        /// </summary>
        private float pulseAlpha
        {
            get
            {
                return (float)Math.Max(0, Math.Sin(cycle));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Opacity follows the pulse only while idle; otherwise the bar is drawn opaque.
            using (var brush = new SolidBrush(Color.FromArgb(percent <= 0 ? (int)(255 * pulseAlpha) : 255, barColour)))
            {
                RectangleF rectangle = ClientRectangle;
                // The extra pixel keeps a sliver visible at zero fill.
                rectangle.Width = 1 + rectangle.Width * current;
                e.Graphics.FillRectangle(brush, rectangle);
            }
        }

        public int Minimum
        {
            get
            {
                return min;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (value > max)
                {
                    max = value;
                }

                min = value;

                if (val < min)
                {
                    val = min;
                }

                Invalidate();
            }
        }

        public int Maximum
        {
            get
            {
                return max;
            }
            set
            {
                if (value < min)
                {
                    min = value;
                }

                max = value;

                if (val > max)
                {
                    val = max;
                }

                Invalidate();
            }
        }

        public int Value
        {
            get
            {
                return val;
            }
            set
            {
                int oldValue = val;

                if (value < min)
                {
                    val = min;
                }
                else if (value > max)
                {
                    val = max;
                }
                else
                {
                    val = value;
                }

                // Only the strip between the old and new widths is invalidated: with width 200,
                // range 0–100 and a change from 30 to 50, that is x 60 to 100.
                float percent;
                Rectangle newRect = ClientRectangle;
                Rectangle oldRect = ClientRectangle;
                percent = (float)(val - min) / (float)(max - min);
                newRect.Width = (int)(newRect.Width * percent);
                percent = (float)(oldValue - min) / (float)(max - min);
                oldRect.Width = (int)(oldRect.Width * percent);
                Rectangle updateRect = new Rectangle();
                if (newRect.Width > oldRect.Width)
                {
                    updateRect.X = oldRect.Size.Width;
                    updateRect.Width = newRect.Width - oldRect.Width;
                }
                else
                {
                    updateRect.X = newRect.Size.Width;
                    updateRect.Width = oldRect.Width - newRect.Width;
                }
                updateRect.Height = Height;
                Invalidate(updateRect);
            }
        }

        public Color ProgressBarColor
        {
            get
            {
                return barColour;
            }
            set
            {
                barColour = value;

                Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                updateTimer.Stop();
                updateTimer.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
