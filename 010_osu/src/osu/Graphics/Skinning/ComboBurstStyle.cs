/*
 * Side choices for combo bursts: left, right or both, with Left as the default.
 */
namespace osu.Graphics.Skinning
{
    internal enum ComboBurstStyle
    {
        Left,
        Right,
        Both,
    }
}
