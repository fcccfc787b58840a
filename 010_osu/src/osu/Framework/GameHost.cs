/*
 * Base of the platform host that runs a game: it owns the game window, reports whether the
 * window is active, and turns the platform's idle time into game ticks through the Idle event.
 */
using System;
using Microsoft.Xna.Framework;
using osu.Graphics.OpenGl;

namespace osu.Framework
{
    internal abstract class GameHost
    {
        protected Game game;

        internal GameWindow Window { get; set; }

        internal CachedProperty<bool> IsActive { get; set; }

        public abstract OsuGlControl GlControl { get; }

        internal event EventHandler Idle;
        internal event EventHandler Activated;
        internal event EventHandler Deactivated;
        internal event EventHandler Exiting;

        internal abstract void Run();

        internal abstract void Exit();

        protected void OnIdle(object sender, EventArgs e)
        {
            Idle?.Invoke(this, e);
        }

        protected void OnActivated(object sender, EventArgs e)
        {
            Activated?.Invoke(this, e);
        }

        protected void OnDeactivated(object sender, EventArgs e)
        {
            Deactivated?.Invoke(this, e);
        }

        protected void OnExiting(object sender, EventArgs e)
        {
            Exiting?.Invoke(this, e ?? EventArgs.Empty);
        }
    }
}
