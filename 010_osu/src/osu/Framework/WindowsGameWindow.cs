/*
 * Adapts a WindowsGameForm to the game-window base class. The constructor creates the form with
 * the given OpenTK context flags and routes its screen, activation, resize, closing and paint
 * events to the base class's notification methods. The bounds, minimized state, handle and title
 * all read from or write to the form directly.
 */
using System;
using Microsoft.Xna.Framework;
using OpenTK.Graphics;

namespace osu.Framework
{
    public sealed class WindowsGameWindow : GameWindow
    {
        public WindowsGameWindow(GraphicsContextFlags flags)
        {
            Form = new WindowsGameForm(flags);

            Form.ScreenChanged += delegate { OnScreenDeviceNameChanged(); };
            Form.ApplicationActivated += delegate { OnActivated(); };
            Form.ApplicationDeactivated += delegate { OnDeactivated(); };
            Form.UserResized += delegate { OnClientSizeChanged(); };

            // Closing the form is reported as a deactivation, not as a separate close
            // notification.
            Form.Closing += (a, b) => { OnDeactivated(); };
            Form.Paint += (a, b) => { OnPaint(); };
        }

        public WindowsGameForm Form { get; private set; }

        public override Rectangle ClientBounds
        {
            get { return Form.ClientBounds; }
        }

        public override bool IsMinimized
        {
            get { return Form.IsMinimized; }
        }

        public override IntPtr Handle { get { return Form.Handle; } }

        internal void Close()
        {
            Form.Close();
        }

        protected override void SetTitle(string title)
        {
            Form.Text = title;
        }
    }
}
