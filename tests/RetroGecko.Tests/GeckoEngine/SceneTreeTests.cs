using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GeckoEngine.Drawables;
using GeckoEngine.Drawables.Shapes;
using GeckoEngine.Graphics;
using GeckoEngine.Graphics.Rendering;
using GeckoEngine.Graphics.Textures;
using Xunit;

namespace RetroGecko.Tests.Engine;

public class SceneTreeTests
{
    private class RecordingRenderer : IRenderer
    {
        public readonly List<(DrawInfo Info, Color Color, Vector2 Size)> Untextured = [];

        public void DrawTexture(Texture texture, DrawInfo info, Color color, Vector2 size, float depth) => Untextured.Add((info, color, size));
        public void DrawUntextured(DrawInfo info, Color color, Vector2 size, float depth) => Untextured.Add((info, color, size));
        public Texture LoadTexture(NetVips.Image image) => null;
    }

    [Fact]
    public void CompositesDrawTheirChildrenInOrderAndRemovedChildrenLeaveTheTree()
    {
        var root = new CompositeDrawable();
        var red = new Box { Color = Color.Red, Size = new Vector2(10) };
        var group = new CompositeDrawable();
        var blue = new Box { Color = Color.Blue, Size = new Vector2(20) };
        root.Add(red);
        root.Add(group);
        group.Add(blue);
        root.Add(new Sprite(null));

        var renderer = new RecordingRenderer();
        root.Draw(renderer);
        Assert.Equal([Color.Red, Color.Blue], renderer.Untextured.ConvertAll(d => d.Color));
        Assert.Same(group, blue.Parent);

        root.Remove(red);
        renderer.Untextured.Clear();
        root.Draw(renderer);
        Assert.Null(red.Parent);
        Assert.Equal([Color.Blue], renderer.Untextured.ConvertAll(d => d.Color));
    }

    [Fact]
    public void DrawInfoAppliesOriginScaleRotationAndAnchorInsideTheParent()
    {
        var parent = new CompositeDrawable { Position = new Vector2(100, 50), Size = new Vector2(200, 100) };
        var box = new Box
        {
            Size = new Vector2(20, 10),
            Anchor = Anchor.BottomRight,
            Origin = Anchor.Centre,
            Scale = new Vector2(2),
            Rotation = 90,
        };
        parent.Add(box);

        Matrix3x2 matrix = box.DrawInfo.Matrix;

        // The origin (the box's centre) lands on the parent's bottom-right corner; the top-left
        // corner, 20 by 10 away after scaling, is turned a quarter turn around it.
        AssertClose(new Vector2(300, 150), Vector2.Transform(new Vector2(10, 5), matrix));
        AssertClose(new Vector2(310, 130), Vector2.Transform(Vector2.Zero, matrix));
    }

    private static void AssertClose(Vector2 expected, Vector2 actual)
    {
        Assert.True(Vector2.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
    }
}
