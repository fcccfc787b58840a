using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using osu;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace RetroGecko.Tests.Client.Screens;

/// <summary>
/// The options screen's progress bar dropdown, as the screen builds it, on a 640x480 window.
/// </summary>
[Collection("Client statics")]
public class DropdownTests : IDisposable
{
    private readonly int width = GameBase.WindowWidth, height = GameBase.WindowHeight;
    private readonly string path = Path.Combine(Path.GetTempPath(), "osu!.dropdown-" + Guid.NewGuid().ToString("N") + ".cfg");
    private readonly osu.GameModes.Menus.Options options;
    private readonly SpriteManager sm;
    private readonly pDropdown dropdown;

    public DropdownTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.WindowWidth = 640;
        GameBase.WindowHeight = 480;
        ConfigManager.ConfigFilePath = path;
        ConfigManager.sProgressBarPosition = ProgressBarPosition.Off;

        options = new osu.GameModes.Menus.Options(GameBase.Instance);
        sm = (SpriteManager)field("spriteManagerGraphics");
        dropdown = (pDropdown)field("progressBarDisplay");
        mouse(Vector2.Zero, false);
    }

    public void Dispose()
    {
        mouse(new Vector2(-100), false);
        options.Dispose();
        File.Delete(path);
        GameBase.WindowWidth = width;
        GameBase.WindowHeight = height;
    }

    private object field(string name) => typeof(osu.GameModes.Menus.Options).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(options);

    private void mouse(Vector2 at, bool down)
    {
        MouseManager.Update(at, true, down ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, 0, true);
        sm.Update();
    }

    /// <summary>
    /// Hovers, then presses and lets go.
    /// </summary>
    private void click(pSprite sprite)
    {
        Vector2 at = sprite.CurrentPosition + sprite.MeasureText() / 2;
        mouse(at, false);
        mouse(at, true);
        mouse(at, false);
    }

    /// <summary>
    /// Lets the opening animation and its scheduled delay run out.
    /// </summary>
    private void settle()
    {
        Thread.Sleep(400);
        GameBase.Time += 400;
        GameBase.Scheduler.Update();
        sm.Update();
    }

    private pText option(string text) => dropdown.OptionsSprites.First(o => o.Text == text);

    [Fact]
    public void ProgressBarDropdownOpensAndTakesTheChoice()
    {
        Assert.Equal("Off", dropdown.spriteMainBox.Text);
        Assert.True(option("Top-Right").Bypass);

        click(dropdown.spriteMainBox);
        settle();
        Assert.False(option("Top-Right").Bypass);
        Assert.True(option("Top-Right").CurrentPosition.Y > dropdown.spriteMainBox.CurrentPosition.Y);

        click(option("Top-Right"));
        Assert.Equal(ProgressBarPosition.TopRight, ConfigManager.sProgressBarPosition);
        Assert.Equal("Top-Right", dropdown.spriteMainBox.Text);

        settle();
        Assert.True(option("Top-Right").Bypass);
    }

    [Fact]
    public void ClickElsewhereClosesTheListWithoutAChoice()
    {
        click(dropdown.spriteMainBox);
        settle();

        mouse(new Vector2(5, 470), false);
        mouse(new Vector2(5, 470), true);
        mouse(new Vector2(5, 470), false);
        settle();

        Assert.True(option("Bottom-Right").Bypass);
        Assert.Equal(ProgressBarPosition.Off, ConfigManager.sProgressBarPosition);
    }
}
