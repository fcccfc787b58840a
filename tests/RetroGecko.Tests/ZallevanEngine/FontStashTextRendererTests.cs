using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FontStashSharp.Interfaces;
using Microsoft.Xna.Framework;
using Zallevan.Engine.Graphics.Font;
using Zallevan.Engine.Graphics.Font.Renderers.FontStash;
using Xunit;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace RetroGecko.Tests.ZallevanEngine;

public class FontStashTextRendererTests
{
    /// <summary>
    /// A host renderer that keeps its textures as RGBA bytes and records the quads it is asked to draw.
    /// </summary>
    private class RecordingRenderer : IZallevanFontStashRenderer, ITexture2DManager
    {
        public readonly List<VertexPositionColorTexture[]> Quads = new();
        public readonly Dictionary<byte[], Point> Textures = new();
        public int Batches;

        public ITexture2DManager TextureManager => this;

        public void Begin() => Batches++;
        public void End() { }

        public void DrawQuad(object texture, ref VertexPositionColorTexture topLeft, ref VertexPositionColorTexture topRight,
            ref VertexPositionColorTexture bottomLeft, ref VertexPositionColorTexture bottomRight)
        {
            Assert.Contains((byte[])texture, Textures.Keys);
            Quads.Add([topLeft, topRight, bottomLeft, bottomRight]);
        }

        public object CreateTexture(int width, int height)
        {
            byte[] texture = new byte[width * height * 4];
            Textures[texture] = new Point(width, height);
            return texture;
        }

        public Point GetTextureSize(object texture) => Textures[(byte[])texture];

        public void SetTextureData(object texture, Rectangle bounds, byte[] data)
        {
            byte[] pixels = (byte[])texture;
            int stride = Textures[pixels].X * 4;
            for (int row = 0; row < bounds.Height; row++)
                System.Array.Copy(data, row * bounds.Width * 4, pixels, (bounds.Y + row) * stride + bounds.X * 4, bounds.Width * 4);
        }
    }

    private readonly RecordingRenderer _host = new();
    private readonly FontStashTextRenderer _renderer;

    public FontStashTextRendererTests()
    {
        _renderer = new FontStashTextRenderer(_host);
        _renderer.AddFont(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"), FontStyle.Regular);
    }

    private RenderedText Render(string text, float scale = 1) =>
        _renderer.RenderText(FontFace.AllerRegular, text, 12, scale, Vector2.Zero, new Vector2(100, 50), Color.OrangeRed,
            FontShadowType.None, FontStyle.Regular, TextAlignment.Left, Color.TransparentBlack, Color.TransparentBlack, 0,
            Vector4.Zero, Vector2.Zero, Vector2.Zero);

    [Fact]
    public void DrawsGlyphQuadsFromARasterisedAtlas()
    {
        RenderedText rendered = Render("Hi!");

        Assert.Null(rendered.Bitmap);
        Assert.Equal(1, _host.Batches);
        Assert.Equal(3, _host.Quads.Count);
        Assert.All(_host.Quads.SelectMany(q => q), v => Assert.Equal((Color.OrangeRed.R, Color.OrangeRed.G, Color.OrangeRed.B), (v.Color.R, v.Color.G, v.Color.B)));
        Assert.True(_host.Quads[0][0].Position.X >= 100 && _host.Quads[2][1].Position.X < 100 + rendered.Measurements.X);
        Assert.True(rendered.Measurements.X > 10 && rendered.Measurements.Y > 10);

        byte[] atlas = _host.Textures.Keys.Single();
        Assert.True(Enumerable.Range(0, atlas.Length / 4).Count(i => atlas[i * 4 + 3] > 128) > 20);
    }

    [Fact]
    public void MeasuresTextAtTheSizeItRendersAt()
    {
        MeasuredText measured = _renderer.MeasureText(FontFace.AllerRegular, "Hello world", 12, 1.5f, FontStyle.Regular,
            TextAlignment.Left, Color.TransparentBlack, Vector2.Zero, Vector2.Zero);

        Assert.Equal(Render("Hello world", 1.5f).Measurements, measured.Measurements);
    }
}
