/*
 * Side choices of none, left or right, with None as zero and the default.
 */
namespace osu.Graphics.Skinning
{
    internal enum ManiaSpecialStyle
    {
        None,
        Left,
        Right
    }
}
