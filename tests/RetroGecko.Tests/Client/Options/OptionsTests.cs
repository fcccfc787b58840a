using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using osu;
using osu.Configuration;
using osu.GameModes.Options;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Input.Handlers;
using osu.Localisation;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Options;

[Collection("Client statics")]
public class OptionsTests : IDisposable
{
    private readonly string path = Path.Combine(Path.GetTempPath(), "osu!.options-" + Guid.NewGuid().ToString("N") + ".cfg");

    public OptionsTests()
    {
        ConfigManager.ConfigFilePath = path;
        ConfigManager.Configuration.Clear();
        ConfigManager.ConfigurationInt.Clear();
    }

    public void Dispose()
    {
        File.Delete(path);
        ConfigManager.sOffset = 0;
    }

    [Fact]
    public void SettingPickedInDropdownIsSavedAndReadBack()
    {
        pDropdown dropdown = new pDropdown(new SpriteManager(true), "", Vector2.Zero);
        dropdown.OnSelect += (sender, e) => ConfigManager.sProgressBarPosition = (ProgressBarPosition)sender;
        dropdown.AddOption("Off", ProgressBarPosition.Off);
        dropdown.AddOption("Top-Right", ProgressBarPosition.TopRight);

        dropdown.SetSelected(ProgressBarPosition.TopRight, false);
        ConfigManager.SaveConfig();
        ConfigManager.sProgressBarPosition = ProgressBarPosition.Off;
        ConfigManager.LoadConfig();

        Assert.Equal(ProgressBarPosition.TopRight, ConfigManager.sProgressBarPosition);
        Assert.False(dropdown.SetSelected("missing", false));
    }

    [Fact]
    public void ReboundKeyIsTheBindingsKeyAfterARestart()
    {
        OptionsBindKey dialog = new OptionsBindKey((sender, e) => BindingManager.Set(Bindings.VolumeIncrease, (Keys)sender), "Binding: VolumeIncrease");

        Assert.True(dialog.HandleKey(Keys.W));
        ConfigManager.SaveConfig();
        ConfigManager.Configuration.Clear();
        ConfigManager.LoadConfig();

        Assert.Equal(Keys.W, BindingManager.For(Bindings.VolumeIncrease));
        Assert.Equal(Bindings.VolumeIncrease, BindingManager.CheckKey(Keys.W));
        Assert.Equal(Keys.Down, BindingManager.For(Bindings.VolumeDecrease));
    }

    [Fact]
    public void EscapeCancelsRebindingAndGroupHeadingsBindNoKey()
    {
        bool bound = false;
        OptionsBindKey dialog = new OptionsBindKey((sender, e) => bound = true, "Binding: VolumeIncrease");

        Assert.False(dialog.HandleKey(Keys.Escape));
        Assert.False(bound);
        Assert.Equal(Bindings.None, BindingManager.CheckKey(Keys.F12));
        Assert.StartsWith("_", BindingManager.BindingNames[(int)Bindings._Mania]);
    }

    [Fact]
    public void WiimoteIsRefusedWhereNoneIsPaired()
    {
        Assert.False(InputManager.RegisterDriver(new WiimoteHandler()));
        Assert.Null(InputManager.DriverOfType<WiimoteHandler>());
    }

    [Fact]
    public void OptionsScreenOpensWithTheTabClasses()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        OptionsScreensTests.GraphicsDeviceFor.Tabs();

        osu.GameModes.Menus.Options options = new osu.GameModes.Menus.Options(GameBase.Instance);
        try
        {
            options.Update(new GameTime());
            ConfigManager.sOffset = 25;
            ConfigManager.SaveConfig();
            ConfigManager.sOffset = 0;
            ConfigManager.LoadConfig();
            Assert.Equal(25, ConfigManager.sOffset);
        }
        finally
        {
            options.Dispose();
        }
    }

    [Fact]
    public void ClickWhereAHiddenTabsSliderLiesLeavesItsSettingAlone()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        OptionsScreensTests.GraphicsDeviceFor.Tabs();
        ConfigManager.sOffset = 0;
        GameBase.FadeState = FadeStates.Idle;

        osu.GameModes.Menus.Options options = new osu.GameModes.Menus.Options(GameBase.Instance);
        try
        {
            OptionsTab[] tabs = (OptionsTab[])typeof(osu.GameModes.Menus.Options).GetField("tabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(options);
            MethodInfo showTab = typeof(osu.GameModes.Menus.Options).GetMethod("pt_OnTabChanged", BindingFlags.Instance | BindingFlags.NonPublic);
            pSliderBar offset = (pSliderBar)tabs[1].GetType().GetField("audioOffset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tabs[1]);
            // the audio tab was shown, then the graphics tab took its place
            showTab.Invoke(options, new object[] { tabs[1].SpriteManager, EventArgs.Empty });
            showTab.Invoke(options, new object[] { tabs[0].SpriteManager, EventArgs.Empty });

            Rectangle track = offset.activeRectangle;
            MouseManager.Update(new Vector2(track.X + 2, track.Y + track.Height / 2), true, ButtonState.Pressed, ButtonState.Released, 0, true);
            MouseManager.Update(new Vector2(track.X + 2, track.Y + track.Height / 2), true, ButtonState.Released, ButtonState.Released, 0, true);
            tabs[1].Update(new GameTime());
            Assert.Equal(0, ConfigManager.sOffset);
        }
        finally
        {
            options.Dispose();
            ConfigManager.sOffset = 0;
        }
    }

    [Fact]
    public void LanguageThatCannotBeDownloadedIsReportedAndTheGameGoesOn()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        PropertyInfo submission = typeof(GeckoEngine.GeckoGame).GetProperty("ErrorSubmission");
        object previous = submission.GetValue(GameBase.Instance);
        RecordingSubmission recording = new RecordingSubmission();
        submission.SetValue(GameBase.Instance, recording);
        try
        {
            // the language dropdown's choice: no file here, and its download host cannot be reached
            Assert.False(LocalisationManager.SetLanguage("zz"));
            Assert.True(recording.Reported.Wait(TimeSpan.FromSeconds(30)));
        }
        finally
        {
            submission.SetValue(GameBase.Instance, previous);
            LocalisationManager.SetLanguage("en");
        }
    }

    private class RecordingSubmission : GeckoEngine.Helpers.Exceptions.IErrorSubmissionHandler
    {
        internal readonly System.Threading.ManualResetEventSlim Reported = new System.Threading.ManualResetEventSlim();

        public void Submit(Exception e, string feedback = "") => Reported.Set();
    }

    [Fact]
    public void ArrowKeysMoveTheAudioTabsOffset()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        OptionsScreensTests.GraphicsDeviceFor.Tabs();
        ConfigManager.sOffset = 0;
        GameBase.FadeState = FadeStates.Idle;

        osu.GameModes.Menus.Options options = new osu.GameModes.Menus.Options(GameBase.Instance);
        try
        {
            OptionsTab audio = ((OptionsTab[])typeof(osu.GameModes.Menus.Options).GetField("tabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(options))[1];
            KeyboardHandler.DoKeyPressed(Keys.Right);
            KeyboardHandler.DoKeyPressed(Keys.Right);
            audio.Update(new GameTime());
            Assert.Equal(2, ConfigManager.sOffset);
        }
        finally
        {
            options.Dispose();
            ConfigManager.sOffset = 0;
        }
    }
}
