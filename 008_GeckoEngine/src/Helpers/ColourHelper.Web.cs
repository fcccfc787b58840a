namespace GeckoEngine.Helpers;

public static partial class ColourHelper
{
    /// <summary>
    /// The colour moved the given share (0 to 1) of the way to white; alpha is kept.
    /// </summary>
    public static Microsoft.Xna.Framework.Graphics.Color Lighten2(this Microsoft.Xna.Framework.Graphics.Color colour, float amount) =>
        new Microsoft.Xna.Framework.Graphics.Color((byte) (colour.R + (255 - colour.R) * amount), (byte) (colour.G + (255 - colour.G) * amount), (byte) (colour.B + (255 - colour.B) * amount), colour.A);
}
