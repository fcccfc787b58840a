using System.Drawing;
using System.Linq;
using GeckoEngine.Graphics.Text;
using GeckoEngine.Graphics.Text.Native;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace RetroGecko.Tests.Engine;

// GDI+ measures through the screen's device context: under Mono this needs an X display (Xvfb).
public class GdiTextRendererTests
{
    private static readonly GdiTextRenderer Renderer = new(new GraphicsDevice(GraphicsProfile.HiDef, new PresentationParameters()));

    private static MeasuredText Measure(string text) => Renderer.MeasureText(FontFace.Tahoma, text, 12, 1, FontStyle.Regular,
        TextAlignment.Left, Color.TransparentBlack, Vector2.Zero, Vector2.Zero)!.Value;

    [Fact]
    public void RenderedTextIsATextureOfTheTextInItsColour()
    {
        RenderedText text = Renderer.RenderText(FontFace.Tahoma, "Gecko", 20, 1, Vector2.Zero, Vector2.Zero, Color.Red,
            FontShadowType.None, FontStyle.Bold, TextAlignment.Left, Color.TransparentBlack, Color.TransparentBlack, 0,
            Vector4.Zero, Vector2.Zero, Vector2.Zero)!.Value;

        Assert.Equal(new Vector2(text.Texture.Width, text.Texture.Height), text.Measurements);
        Assert.Equal(5, text.CharacterRegions.Length);

        var pixels = new byte[text.Texture.Width * text.Texture.Height * 4];
        text.Texture.GetData(pixels);
        var rgba = Enumerable.Range(0, pixels.Length / 4).Select(i => (R: pixels[i * 4], G: pixels[i * 4 + 1], B: pixels[i * 4 + 2], A: pixels[i * 4 + 3])).ToList();

        // Glyphs are opaque red in RGBA order; the rest is red at alpha 1, so nothing shows there.
        Assert.Contains(rgba, p => p is { R: > 200, G: < 60, B: < 60, A: > 200 });
        Assert.Contains(rgba, p => p is { R: 255, G: 0, B: 0, A: 1 });
    }

    [Fact]
    public void LongerTextMeasuresWiderAndTrailingSpacesCount()
    {
        MeasuredText word = Measure("Gecko");
        MeasuredText words = Measure("Gecko engine");
        MeasuredText spaced = Measure("Gecko   ");

        Assert.True(words.Measurements.X > word.Measurements.X);
        Assert.True(spaced.Measurements.X >= word.Measurements.X + 3 * 5.145f - 1);
        Assert.Equal(word.Measurements.Y, words.Measurements.Y);

        // Character regions run left to right.
        Assert.True(words.CharacterRegions[1].X > words.CharacterRegions[0].X);
        Assert.NotNull(Renderer.MeasureText(FontFace.Tahoma, "", 12, 1, FontStyle.Regular, TextAlignment.Left,
            Color.TransparentBlack, Vector2.Zero, Vector2.Zero));
    }
}
