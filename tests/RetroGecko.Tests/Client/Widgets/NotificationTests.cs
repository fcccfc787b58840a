using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Overlays;
using osu.Overlays.Drawable;
using Xunit;

namespace RetroGecko.Tests.Client.Widgets;

[Collection("Client statics")]
public class NotificationTests : IDisposable
{
    private readonly int width = GameBase.WindowWidth, height = GameBase.WindowHeight;

    public NotificationTests()
    {
        GameBase.Time = 1000;
        GameBase.WindowWidth = 800;
        GameBase.WindowHeight = 600;
    }

    public void Dispose()
    {
        GameBase.WindowWidth = width;
        GameBase.WindowHeight = height;
    }

    [Fact]
    public void ToastShowsItsTextOnABoxAndFades()
    {
        Notification toast = new Notification("Options is not available.", 3000, Color.OrangeRed, null);

        float push = toast.Display();
        pText text = Assert.IsType<pText>(Assert.Single(toast.SpriteCollection));

        // A box as wide as its bounds and as tall as a line of its text, rendered at the window's scale.
        Assert.Equal(200 * GameBase.WindowRatio, text.Texture.Width, 0);
        Assert.InRange(text.Texture.Height, 12 * GameBase.WindowRatio, 3 * 12 * GameBase.WindowRatio);
        Assert.Equal(text.MeasureText().Y + 5, push);

        GameBase.Time = 1000 + 200;
        text.Update();
        Assert.Equal(1, text.CurrentAlpha);

        GameBase.Time = 1000 + 3000 + 500;
        text.Update();
        Assert.Equal(0, text.CurrentAlpha);
    }

    [Fact]
    public void AJobsStatusLineShowsInsideTheWindow()
    {
        StatusOverlay overlay = new StatusOverlay();
        Assert.True(SpinWait.SpinUntil(() => overlay.spriteManager.SpriteList.Count == 3, 5000));

        using (new Status(overlay, "Converting... 0/4 done"))
        {
            GameBase.SixtyFramesPerSecondFrame = true;
            overlay.Update(new GameTime());
            pText line = Assert.Single(overlay.spriteManager.SpriteList.OfType<pText>());

            Assert.Equal("Converting... 0/4 done", line.Text);
            Assert.InRange(line.FieldToWindow(line.StartPosition, false).Y, 0, GameBase.WindowHeight - 1);
        }
    }
}
