namespace Zallevan.Engine.Graphics.Sprites
{
    /// <summary>
    /// The point of a sprite that its position places.
    /// </summary>
    public enum Origins
    {
        TopLeft,
        TopCentre,
        TopRight,
        CentreLeft,
        Centre,
        CentreRight,
        BottomLeft,
        BottomCentre,
        BottomRight
    }
}
