/*
 * What the audio and input of the game read of it: the frames drawn so far and the window metrics.
 */
namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// The number of frames drawn since the start.
        /// </summary>
        public static int TotalFramesRendered;

        public static readonly WindowManager WindowManager = new WindowManager();
    }
}
