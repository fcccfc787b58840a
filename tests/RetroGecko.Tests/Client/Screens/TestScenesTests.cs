using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using osu;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Tests;
using Xunit;

namespace RetroGecko.Tests.Client.Screens;

/// <summary>
/// The in-game test scenes, in the scroll area the tests screen gives them.
/// </summary>
[Collection("Client statics")]
public class TestScenesTests
{
    public TestScenesTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
    }

    [Fact]
    public void FlowContainerAddsBoxesUntilStoppedThenEmptiesTheArea()
    {
        pScrollableArea area = new pScrollableArea(new RectangleF(170f, 52f, 472f, 430f), new Vector2(472, 430), true);
        FlowContainerTest flow = new FlowContainerTest(area);

        flow.RunTest();
        for (int i = 0; i < 4; i++)
        {
            Thread.Sleep(120);
            GameBase.Scheduler.Update();
        }

        pSprite[] boxes = area.SpriteManager.SpriteList.Where(s => s.Texture == GameBase.WhitePixel && s.Depth == 0.999f).ToArray();
        Assert.True(boxes.Length >= 2);
        Assert.Equal(new Vector2(40, 80), boxes[0].CurrentPosition);
        Assert.Equal(40 + 64, boxes[1].CurrentPosition.X);
        Assert.True(area.ContentDimensions.Y >= 180);

        flow.StopTest();
        Thread.Sleep(120);
        GameBase.Scheduler.Update();
        Assert.DoesNotContain(area.SpriteManager.SpriteList, s => boxes.Contains(s));
        Assert.Equal(0, area.ContentDimensions.Y);
    }
}
