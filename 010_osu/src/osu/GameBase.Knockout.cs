/*
 * What a knockout render asks of the game: the off-screen target the players' cursor trails are drawn into
 * (the window's size, made again when the window changes size), how long the mouse has rested, the sprites of
 * the cursor (drawn above everything) and ending a knockout, whose manager is then let go.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Input;
using osu.ReplayRendering;

namespace osu
{
    public partial class GameBase
    {
        private static GlRt2D trailRenderTarget;
        private static Vector2 idleMousePosition;
        private static int idleSince;

        internal static GlRt2D TrailRenderTarget
        {
            get
            {
                if (!OGL)
                    return null;
                if (trailRenderTarget == null)
                    trailRenderTarget = new GlRt2D(WindowWidth, WindowHeight);
                else
                    trailRenderTarget.Resize(WindowWidth, WindowHeight);
                return trailRenderTarget;
            }
        }

        /// <summary>
        /// Milliseconds since the mouse last moved.
        /// </summary>
        internal static int IdleTime
        {
            get
            {
                if (MouseManager.MousePosition != idleMousePosition)
                {
                    idleMousePosition = MouseManager.MousePosition;
                    idleSince = Time;
                }
                return Time - idleSince;
            }
        }

        internal static SpriteManager spriteManagerCursor => spriteManagerOverlayHighest;

        internal static void EndKnockoutMode()
        {
            knockoutManager?.Dispose();
            knockoutManager = null;
            KnockoutMode = false;
        }
    }
}
