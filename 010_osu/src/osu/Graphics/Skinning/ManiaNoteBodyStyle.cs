/*
 * Stretch is 0 and the Repeat styles are 2 to 4, so no member has the value 1.
 */
namespace osu.Graphics.Skinning
{
    internal enum ManiaNoteBodyStyle
    {
        Stretch,
        RepeatTop = 2,
        RepeatBottom = 3,
        RepeatTopAndBottom = 4
    }
}
