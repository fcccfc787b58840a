/*
 * What a sprite's update tells its manager: draw it, skip it this frame, or drop it for good.
 */
namespace osu.Graphics.Sprites
{
    public enum UpdateResult
    {
        Visible,
        NotVisible,
        Discard
    }
}
