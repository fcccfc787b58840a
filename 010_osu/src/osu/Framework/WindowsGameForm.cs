/*
 * The game's main window, which is also its OpenGL surface. It reports when the application is
 * activated or deactivated, when the user resizes it and when it moves to another screen, and hands
 * on every message it receives (the raw input and touch handlers read them).
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using OpenTK.Graphics;
using osu.Graphics.OpenGl;

namespace osu.Framework
{
    public class WindowsGameForm : OsuGlControl
    {
        private Screen screen;

        public event EventHandler ScreenChanged;
        public event EventHandler ApplicationActivated;
        public event EventHandler ApplicationDeactivated;
        public event EventHandler UserResized;

        /// <summary>
        /// Every message the window receives, before the window handles it.
        /// </summary>
        public event WndProcDelegate MessageReceived;

        public WindowsGameForm(GraphicsContextFlags flags)
            : base(GraphicsMode.Default, 2, 0, flags)
        {
            Text = "osu!";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(800, 600);
            KeyPreview = true;
        }

        public Rectangle ClientBounds
        {
            get
            {
                System.Drawing.Rectangle r = RectangleToScreen(ClientRectangle);
                return new Rectangle(r.X, r.Y, r.Width, r.Height);
            }
        }

        public bool IsMinimized => WindowState == FormWindowState.Minimized;

        protected override void WndProc(ref Message m)
        {
            MessageReceived?.Invoke(ref m);
            base.WndProc(ref m);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            ApplicationActivated?.Invoke(this, e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            ApplicationDeactivated?.Invoke(this, e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UserResized?.Invoke(this, e);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            Screen current = Screen.FromControl(this);
            if (screen != null && !current.Equals(screen))
                ScreenChanged?.Invoke(this, e);
            screen = current;
        }
    }
}
