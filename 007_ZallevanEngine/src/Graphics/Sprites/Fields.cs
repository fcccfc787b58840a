namespace Zallevan.Engine.Graphics.Sprites
{
    /// <summary>
    /// The space a sprite's position is given in.
    /// </summary>
    public enum Fields
    {
        TopLeft,
        TopCentre,
        TopRight,
        Centre,
        BottomLeft,
        BottomRight,
        Native,
        NativeRight,
        NativeFullscreen,
        Playfield,
        Screen,
        TopLeftWindow,
        WorkingSpace
    }
}
