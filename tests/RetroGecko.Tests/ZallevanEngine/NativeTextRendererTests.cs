using System.Drawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zallevan.Engine.Graphics.Font;
using Zallevan.Engine.Graphics.Font.Renderers.Native;
using Xunit;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace RetroGecko.Tests.ZallevanEngine;

public class NativeTextRendererTests
{
    private readonly NativeTextRenderer _renderer = new();

    private MeasuredText Measure(FontFace face, string text, float size = 14, FontStyle style = FontStyle.Regular) =>
        _renderer.MeasureText(face, text, size, 1, style, TextAlignment.Left, Color.TransparentBlack, Vector2.Zero, Vector2.Zero);

    [Fact]
    public void MeasuresAndRendersTextToABitmap()
    {
        MeasuredText measured = Measure(FontFace.TahomaRegular, "Hello");
        RenderedText rendered = _renderer.RenderText(FontFace.TahomaRegular, "Hello", 14, 1, Vector2.Zero, Vector2.Zero, Color.White,
            FontShadowType.None, FontStyle.Regular, TextAlignment.Left, Color.TransparentBlack, Color.TransparentBlack, 0,
            Vector4.Zero, Vector2.Zero, Vector2.Zero);

        Assert.Equal(5, measured.CharacterRegions.Length);
        Assert.True(measured.Measurements.X > 20 && measured.Measurements.Y > 10);
        Assert.Equal(new Vector2(rendered.Bitmap.Width, rendered.Bitmap.Height), rendered.Measurements);
        Assert.Equal(measured.Measurements.Y, rendered.Measurements.Y);

        int inked = 0;
        for (int x = 0; x < rendered.Bitmap.Width; x++)
        for (int y = 0; y < rendered.Bitmap.Height; y++)
        {
            System.Drawing.Color pixel = rendered.Bitmap.GetPixel(x, y);
            if (pixel.A > 128)
            {
                inked++;
                Assert.True(pixel.R > 200 && pixel.G > 200 && pixel.B > 200);
            }
        }
        Assert.True(inked > 20);
    }

    [Fact]
    public void AllerFacesDrawDigitsFromTheirPrivateUseGlyphs()
    {
        string digits = "0123456789", remapped = "\uF82C\uF82D\uF82E\uF82F\uF830\uF831\uF832\uF833\uF834\uF835";

        Assert.Equal(Measure(FontFace.AllerRegular, remapped).Measurements, Measure(FontFace.AllerRegular, digits).Measurements);
        Assert.NotEqual(Measure(FontFace.TahomaRegular, remapped).Measurements, Measure(FontFace.TahomaRegular, digits).Measurements);
    }
}
