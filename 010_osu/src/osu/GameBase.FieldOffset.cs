/*
 * The vertical offset of the 640x480 field in the window, beside WindowOffsetX (the field is scaled to
 * the window's height, so it starts at the top).
 */
namespace osu
{
    public partial class GameBase
    {
        public static int WindowOffsetY => (int)((WindowHeight - WindowDefaultHeight * WindowRatio) / 2);
    }
}
