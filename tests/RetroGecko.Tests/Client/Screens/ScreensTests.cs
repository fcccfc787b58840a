using System;
using System.Linq;
using osu;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using Xunit;

namespace RetroGecko.Tests.Client.Screens;

[Collection("Client statics")]
public class ScreensTests : IDisposable
{
    private readonly SpriteManager previousHighest = GameBase.spriteManagerOverlayHighest;

    public ScreensTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.Time = 1000;
        GameBase.spriteManagerOverlayHighest = new SpriteManager(true);
    }

    public void Dispose()
    {
        GameBase.Tournament = false;
        GameBase.spriteManagerOverlayHighest = previousHighest;
    }

    private static bool shown() => GameBase.spriteManagerOverlayHighest.SpriteList.OfType<pText>().Any(t => t.Text == "Massive");

    [Fact]
    public void MassiveAerisMessageShowsAcrossTheTopAndFades()
    {
        NotificationManagerAeris.ShowMessageMassiveAeris("Massive", 2000);
        GameBase.Scheduler.Update();
        Assert.True(shown());

        pText message = GameBase.spriteManagerOverlayHighest.SpriteList.OfType<pText>().First(t => t.Text == "Massive");
        GameBase.Time = 1000 + 500;
        message.Update();
        Assert.Equal(1, message.CurrentAlpha);

        GameBase.Time = 1000 + 2000 + 150;
        message.Update();
        Assert.Equal(0, message.CurrentAlpha);
    }

    [Fact]
    public void TournamentClientShowsNoMassiveMessage()
    {
        GameBase.Tournament = true;
        NotificationManagerAeris.ShowMessageMassiveAeris("Massive");
        GameBase.Scheduler.Update();
        Assert.False(shown());
    }

    [Fact]
    public void WithConfirmExitTheMenusEscapeAsksAndASecondEscapeStays()
    {
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        osu.Configuration.ConfigManager.sConfirmExit = true;
        osu.GameModes.Menu menu = new osu.GameModes.Menu(GameBase.Instance);
        menu.Initialize();
        try
        {
            osu.Input.Handlers.KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Escape);
            Assert.NotNull(GameBase.ActiveDialog);

            osu.Input.Handlers.KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Escape);
            GameBase.Scheduler.Update();
            Assert.Null(GameBase.ActiveDialog);
        }
        finally
        {
            GameBase.ActiveDialog?.Close();
            menu.Dispose();
            osu.Configuration.ConfigManager.sConfirmExit = false;
        }
    }
}
