using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using osu;
using osu.Configuration;
using osu.GameModes.Options;
using osu.GameModes.Options.Tabs;
using osu.GameModes.Play.Components;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace RetroGecko.Tests.Client.Screens;

/// <summary>
/// The progress bar dropdown of the options screen's graphics tab, as the screen builds it, on a 640x480 window.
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
        ConfigManager.sProgressBarType = ProgressBarTypes.Pie;
        // The graphics tab reads the display mode from the game's device, which a game that never ran has not made.
        GameBase.graphics ??= (GraphicsDeviceManager)typeof(GeckoEngine.GeckoGame).GetProperty("Graphics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.Instance);
        if (GameBase.graphics.GraphicsDevice == null)
            GameBase.graphics.CreateDevice();

        options = new osu.GameModes.Menus.Options(GameBase.Instance);
        OptionsTab graphics = ((OptionsTab[])field(options, "tabs")).OfType<GraphicsTab>().Single();
        sm = graphics.SpriteManager;
        dropdown = (pDropdown)field(graphics, "progressBarDisplay");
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

    private static object field(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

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

    private pText option(ProgressBarTypes type) => dropdown.OptionsSprites.First(o => Equals(o.Tag, type));

    [Fact]
    public void ProgressBarDropdownOpensAndTakesTheChoice()
    {
        Assert.Equal(option(ProgressBarTypes.Pie).Text, dropdown.spriteMainBox.Text);
        Assert.True(option(ProgressBarTypes.TopRight).Bypass);

        click(dropdown.spriteMainBox);
        settle();
        Assert.False(option(ProgressBarTypes.TopRight).Bypass);
        Assert.True(option(ProgressBarTypes.TopRight).CurrentPosition.Y > dropdown.spriteMainBox.CurrentPosition.Y);

        click(option(ProgressBarTypes.TopRight));
        Assert.Equal(ProgressBarTypes.TopRight, ConfigManager.sProgressBarType);
        Assert.Equal(option(ProgressBarTypes.TopRight).Text, dropdown.spriteMainBox.Text);
        sm.Update();
        Assert.NotNull(dropdown.spriteMainBox.Texture);
        Assert.Same(dropdown.spriteMainBox.localTexture, dropdown.spriteMainBox.Texture);

        settle();
        Assert.True(option(ProgressBarTypes.TopRight).Bypass);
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

        Assert.True(option(ProgressBarTypes.BottomRight).Bypass);
        Assert.Equal(ProgressBarTypes.Pie, ConfigManager.sProgressBarType);
    }
}
