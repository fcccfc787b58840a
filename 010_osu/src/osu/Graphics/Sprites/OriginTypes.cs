/*
 * The point of a sprite that sits at its position (and that it rotates and scales about); Custom
 * uses the sprite's own OriginPosition.
 */
namespace osu.Graphics.Sprites
{
    public enum OriginTypes
    {
        TopLeft,
        TopCentre,
        TopRight,
        CentreLeft,
        Centre,
        CentreRight,
        BottomLeft,
        BottomCentre,
        BottomRight,
        Custom
    }
}
