/*
 * Lists four alignment modes; Left is zero, so it is the enum's default value.
 */
namespace osu.Graphics
{
    internal enum Alignment
    {
        Left = 0,
        LeftFixed = 1,
        Centre = 2,
        Right = 3
    }
}
