/*
 * Hosts the game in a Windows Forms window. The constructor creates the window and hooks its
 * activation events. Run starts the Forms message loop and drives the game from the Idle event.
 * Exit only sets a flag, and the idle loop acts on it by closing the window. When the loop ends,
 * Exiting is raised unless an out-of-memory exception ended it.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using OpenTK.Graphics;
using osu.Audio;
using osu.Graphics.OpenGl;
using osu.Helpers;
using System;
using System.Windows.Forms;
namespace osu.Framework
{
    internal partial class WindowsGameHost : GameHost
    {
        public WindowsGameHost(Game game, GraphicsContextFlags flags)
        {
            this.game = game;
            base.Window = new WindowsGameWindow(flags);

            Window.Activated += OnActivated;
            Window.Deactivated += OnDeactivated;

            // The handle is read once here, so IsActive compares the current foreground window
            // with this window's handle.
            var hwnd = Window.Handle;
            IsActive =
                new CachedProperty<bool>(
                    () => GetForegroundWindow().Equals(hwnd), 50, true);
        }

        public override OsuGlControl GlControl
        {
            get { return Window.Form; }
        }

        public new WindowsGameWindow Window
        {
            get { return base.Window as WindowsGameWindow; }
        }

        void onApplicationIdle(object sender, System.EventArgs e)
        {
            // Keeps calling OnIdle while PeekMessage, called without removing anything, reports no
            // pending message, so frames run back to back instead of once per Idle event; once a
            // message is waiting, the loop returns and Forms can dispatch it.
            do
            {
                if (exitRequested)
                    Window.Close();
                else
                    OnIdle(sender, e);
            }
            while (!PeekMessage(out _, IntPtr.Zero, 0, 0, 0));
        }

        internal override void Exit()
        {
            // Closing is left to the idle loop, which calls Window.Close on its next pass instead
            // of OnIdle.
            exitRequested = true;
        }

        internal override void Run()
        {
            Exception e = null;
            try
            {
                Application.Idle += onApplicationIdle;
                Application.Run(Window.Form);
            }
            catch (OutOfMemoryException oe)
            {
                e = oe;
                throw;
            }
            finally
            {
                Application.Idle -= onApplicationIdle;
                // Only OutOfMemoryException is stored in e, so Exiting runs after a normal exit or
                // any other exception, but not after running out of memory.
                if (e == null || !(e is OutOfMemoryException))
                {
                    //if we exited normally, trigger our own Exiting event.
                    OnExiting(this, null);
                }
            }
        }
    }
}
