/*
 * Leaving the game from a screen.
 */
namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// Closes the game: at once when instant, else on the update thread.
        /// </summary>
        internal static void BeginExit(bool instant)
        {
            if (instant)
                ChangeModeInstant(OsuModes.Exit);
            else
                ChangeMode(OsuModes.Exit);
        }
    }
}
