using System;
using System.Linq;
using Hexa.NET.ImGui;
using Microsoft.Xna.Framework;
using osu;
using osu.Graphics.Sprites;
using osu.PluginSupport;
using RetroGecko.PluginSdk;
using RetroGecko.PluginSdk.Gui;
using Xunit;

namespace RetroGecko.Tests.Client.Plugins;

/// <summary>
/// What a plug-in asks of the game through its interface: a window in the ImGui overlay, a notice, a task on the game's thread.
/// </summary>
[Collection("Client statics")]
public class PluginWindowTests
{
    private class Window(IGameInterface game) : PluginWindow(game)
    {
        internal int Layouts;

        public override string Title => "Plug-in window";

        public override void Layout()
        {
            ImGui.Text("Hello");
            Layouts++;
        }
    }

    public PluginWindowTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
    }

    [Fact]
    public void ShownWindowIsLaidOutEachFrameAndNotifyAndScheduleActOnTheGame()
    {
        if (GameBase.Instance.GraphicsDevice == null)
            ((GraphicsDeviceManager)GameBase.Instance.Services.GetService(typeof(IGraphicsDeviceManager))).CreateDevice();
        GameBase.Instance.Gui.Initialize();
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        IGameInterface game = new OsuGameInterface(GameBase.Instance);

        Window window = new Window(game);
        bool ran = false;
        game.ShowWindow(window);
        game.Schedule(() => ran = true);
        game.Notify("Hello from a plug-in");

        // the task and the window join the game at its next frame
        GameBase.Scheduler.Update();
        Assert.True(ran);
        GameBase.Instance.Gui.Update(new GameTime());
        GameBase.Instance.Gui.Update(new GameTime());
        Assert.Equal(2, window.Layouts);
        Assert.Contains("Hello from a plug-in", GameBase.spriteManagerOverlayHighest.GetTagged("notice").OfType<pText>().Select(t => t.Text));
    }
}
