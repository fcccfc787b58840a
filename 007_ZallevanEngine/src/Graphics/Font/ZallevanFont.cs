namespace Zallevan.Engine.Graphics.Font;

public static class ZallevanFont
{
    /// <summary>
    /// The family name that a renderer asks for, as the fonts the client adds name themselves.
    /// </summary>
    public static string GetFontFace(FontFace fontFace)
    {
        return fontFace switch
        {
            FontFace.AllerLight => "Aller Light",
            FontFace.AllerRegular => "Aller",
            FontFace.FontAwesome => "FontAwesome",
            _ => "Tahoma" // default
        };
    }
}
