namespace GeckoEngine.Helpers;

public static partial class ColourHelper
{
    /// <summary>
    /// The colour a fraction t of the way from a to b, mixed in linear light (gamma 2.2) so that the middle
    /// keeps the brightness of its ends.
    /// </summary>
    public static Microsoft.Xna.Framework.Graphics.Color ColourLerpWithGamma(Microsoft.Xna.Framework.Graphics.Color a, Microsoft.Xna.Framework.Graphics.Color b, float t)
    {
        return new Microsoft.Xna.Framework.Graphics.Color(lerpWithGamma(a.R, b.R, t), lerpWithGamma(a.G, b.G, t), lerpWithGamma(a.B, b.B, t), (byte)(a.A + (b.A - a.A) * t));
    }

    private static byte lerpWithGamma(byte a, byte b, float t)
    {
        double linear = System.Math.Pow(a / 255.0, 2.2) * (1 - t) + System.Math.Pow(b / 255.0, 2.2) * t;
        return (byte)System.Math.Round(System.Math.Pow(linear, 1 / 2.2) * 255);
    }
}
