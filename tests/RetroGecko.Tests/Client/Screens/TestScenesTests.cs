using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.Audio;
using osu.Constants;
using osu.GameModes.Online;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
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
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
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

    private static T field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    [Fact]
    public void TestsScreenListsItsScenesAndOpensEachOneClicked()
    {
        osu.Tests.Tests screen = new osu.Tests.Tests(GameBase.Instance);
        pScrollableArea left = field<pScrollableArea>(screen, "leftScrollableArea");
        pSprite[] buttons = left.SpriteManager.SpriteList.Where(s => s.IsClickable && s.Depth == 1).ToArray();
        Assert.Equal(9, buttons.Length);
        Assert.Equal(9, left.SpriteManager.SpriteList.OfType<pText>().Count());

        // each scene opens in a new right-hand area, under its name
        string[] names = left.SpriteManager.SpriteList.OfType<pText>().Select(t => t.Text).ToArray();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Click();
            Assert.Contains(field<pScrollableArea>(screen, "rightScrollableArea").SpriteManager.SpriteList.OfType<pText>(), t => t.Text == names[i]);
        }
        // the text box scene, once left, takes no more typing
        Assert.False(KeyboardHandler.DoKeyPressed(Keys.F));

        buttons[1].Click();
        pScrollableArea right = field<pScrollableArea>(screen, "rightScrollableArea");
        List<pText> texts = right.SpriteManager.SpriteList.OfType<pText>().ToList();
        Assert.Equal("Text Fonts", texts[0].Text);
        int label = texts.FindIndex(t => t.Text == "Aller Light");
        Assert.Equal(General.FONT_FACE_NEW_DEFAULT, texts[label + 1].FontFace);
        screen.Dispose();
    }

    [Fact]
    public void ImGuiSceneOpensItsWindowInTheOverlayOnceHoweverOftenItsButtonIsClicked()
    {
        if (GameBase.Instance.GraphicsDevice == null)
            ((GraphicsDeviceManager)GameBase.Instance.Services.GetService(typeof(IGraphicsDeviceManager))).CreateDevice();
        GameBase.Instance.Gui.Initialize();
        pScrollableArea area = new pScrollableArea(new RectangleF(170f, 52f, 472f, 430f), new Vector2(472, 430), true);
        ImGuiTest scene = new ImGuiTest(area);
        scene.RunTest();

        pSprite open = area.SpriteManager.SpriteList.Single(s => s.IsClickable);
        open.Click();
        open.Click();
        // each frame lays out the scene's windows; an unclosed window or tree node fails the frame
        GameBase.Instance.Gui.Update(new GameTime());
        GameBase.Instance.Gui.Update(new GameTime());

        List<Action> callbacks = field<List<Action>>(GameBase.Instance.Gui, "_renderCallbacks");
        Assert.Single(callbacks, c => c.Target == scene);
        callbacks.RemoveAll(c => c.Target == scene);
    }

    /// <summary>
    /// The screen the clicker and Ask Pippi send a player to, made as GameBase.createMode makes it.
    /// </summary>
    [Fact]
    public void FilteredScreenShowsItsBackgroundAndSilencesTheMusic()
    {
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        AudioEngine.LoadAndPreviewMp3(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".mp3"), false);
        Assert.Equal(AudioEngine.AudioStates.Playing, AudioEngine.AudioState);

        GameBase.ChangeModeInstant(OsuModes.FilteredColonThree, true);
        FilteredColonThree screen = Assert.IsType<FilteredColonThree>(GameBase.RunningGameMode);
        screen.Initialize();

        Assert.Single(field<SpriteManager>(screen, "_spriteManager").SpriteList);
        Assert.NotEqual(AudioEngine.AudioStates.Playing, AudioEngine.AudioState);
        AudioEngine.FreeMusic();
        GameBase.Instance.Components.Remove(screen);
        screen.Dispose();
        GameBase.RunningGameMode = null;
        GameBase.Mode = OsuModes.Unknown;
    }
}
