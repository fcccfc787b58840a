/*
 * The size of the game's window and of the 640x480 standard field scaled into it, as GameBase keeps them.
 */
namespace osu
{
    public sealed class WindowManager
    {
        public int Width => GameBase.WindowWidth;

        public int Height => GameBase.WindowHeight;

        public float Ratio => GameBase.WindowRatio;

        public int WidthScaled => GameBase.WindowWidthScaled;

        public int HeightScaled => GameBase.WindowHeightScaled;
    }
}
