using System;
using System.Diagnostics;
using System.Linq;
using osu;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.Logging;
using Zallevan.Engine;
using Zallevan.Engine.Logging;
using Xunit;
using Logger = Zallevan.Engine.Logging.Logger;

namespace RetroGecko.Tests.Client.Widgets;

[Collection("Client statics")]
public class OnScreenLogTests : IDisposable
{
    private readonly OnScreenLog log;

    public OnScreenLogTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);

        ConfigManager.dShowOnScreenLog.Value = false;
        log = new OnScreenLog();
    }

    public void Dispose()
    {
        log.Dispose();
        ConfigManager.dShowOnScreenLog.Value = false;
    }

    private string[] shownTexts() => log.spriteManager.SpriteList.OfType<pText>().Select(t => t.Text).ToArray();

    [Fact]
    public void ToggledOnItShowsLoggedAndTracedLinesAndToggledOffItHidesThem()
    {
        Logger.Log("before the toggle");
        global::Zallevan.Engine.Engine.GraphicsScheduler.Update();
        Assert.Empty(log.spriteManager.SpriteList);

        log.ToggleVisibility();
        Assert.True(ConfigManager.dShowOnScreenLog.Value);

        Logger.Log("first line", LoggingTarget.Network, LogLevel.Important);
        global::Zallevan.Engine.Engine.GraphicsScheduler.Update();
        Assert.Equal(new[] { "Network", "Important", "first line" }, shownTexts());

        Trace.WriteLine("traced line");
        GameBase.SixtyFramesPerSecondFrame = true;
        log.Update();
        global::Zallevan.Engine.Engine.GraphicsScheduler.Update();
        Assert.Contains("traced line", shownTexts());
        Assert.Equal(1, log.spriteManager.Alpha);

        // The newest line sits at the top; the older ones move down by a line.
        pText first = log.spriteManager.SpriteList.OfType<pText>().First(t => t.Text == "first line");
        pText traced = log.spriteManager.SpriteList.OfType<pText>().First(t => t.Text == "traced line");
        Assert.True(first.Position.Y > traced.Position.Y);

        log.ToggleVisibility();
        log.Update();
        Assert.Equal(0, log.spriteManager.Alpha);
        Logger.Log("while hidden");
        global::Zallevan.Engine.Engine.GraphicsScheduler.Update();
        Assert.DoesNotContain("while hidden", shownTexts());
    }
}
