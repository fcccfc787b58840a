using osu.Graphics;
using osu.Graphics.Sprites;

namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// The frame counter in the Mid2014 style: this client draws one frame counter for both styles.
        /// </summary>
        internal static pText fpsDisplay2014 => fpsDisplay;

        internal static readonly TransitionManager TransitionManager = new TransitionManager();

        /// <summary>
        /// Leaves the game the normal way, saving as it goes.
        /// </summary>
        internal static void BeginExit()
        {
            BeginExit(false);
        }
    }
}
