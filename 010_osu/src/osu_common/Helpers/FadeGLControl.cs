/*
 * A GL control that starts fully transparent and fades itself in. A 10 ms timer raises opacity on
 * each tick until it reaches 1 or the control is disposed, and then the timer stops.
 */
using System;
using OpenTK.Graphics;
using System.Windows.Forms;
using osu.Graphics.OpenGl;

namespace osu_common.Helpers
{
    public class FadeGLControl : OsuGlControl
    {
        private Timer timer;
        public FadeGLControl(GraphicsContextFlags flags)
            : base(GraphicsMode.Default, 2, 0, flags)
        {
            Opacity = 0;

            timer = new Timer();
            timer.Interval = 10;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (IsDisposed || Opacity == 1)
            {
                timer.Stop();
                return;
            }

            try
            {
                // Each step adds a tenth of the remaining gap, but never less than 0.01, so from 0
                // the opacity goes 0.1, 0.19, 0.271 and so on. The floor keeps the tail short, and
                // Math.Min caps the value at exactly 1 so the stop check matches.
                Opacity = Math.Min(1,
                                    Opacity + Math.Max(0.01f,
                                                       ((1d - Opacity) * 0.1)));
            }
            catch
            {
            }
        }
    }
}
