namespace GeckoEngine.Helpers;

public static partial class ColourHelper
{
    /// <summary>
    /// Converts hue (degrees), lightness and saturation (0 to 1) to red, green and blue from 0 to 255.
    /// </summary>
    public static void HlsToRgb(double h, double l, double s, out int r, out int g, out int b)
    {
        double p2 = l <= 0.5 ? l * (1 + s) : l + s - l * s;
        double p1 = 2 * l - p2;
        double rd, gd, bd;
        if (s == 0)
            rd = gd = bd = l;
        else
        {
            rd = qqhToRgb(p1, p2, h + 120);
            gd = qqhToRgb(p1, p2, h);
            bd = qqhToRgb(p1, p2, h - 120);
        }

        r = (int)(rd * 255.0);
        g = (int)(gd * 255.0);
        b = (int)(bd * 255.0);
    }

    /// <summary>
    /// A colour from hue, saturation and lightness, each from 0 to 1.
    /// </summary>
    public static Microsoft.Xna.Framework.Graphics.Color HSL2RGB(double h, double s, double l)
    {
        HlsToRgb(h * 360, l, s, out int r, out int g, out int b);
        return new Microsoft.Xna.Framework.Graphics.Color((byte)r, (byte)g, (byte)b);
    }

    private static double qqhToRgb(double q1, double q2, double hue)
    {
        if (hue > 360) hue -= 360;
        else if (hue < 0) hue += 360;

        if (hue < 60) return q1 + (q2 - q1) * hue / 60;
        if (hue < 180) return q2;
        if (hue < 240) return q1 + (q2 - q1) * (240 - hue) / 60;
        return q1;
    }
}
