using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GeckoEngine.Input.Drivers.Tablet;
using GeckoEngine.Input.Drivers.Tablet.Conversion;
using osu;
using osu.Configuration;
using osu.GameModes.Options;
using osu.GameModes.Options.Tabs;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Localisation;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Options;

[Collection("Client statics")]
public class OptionsScreensTests : IDisposable
{
    private readonly string userPath = Path.Combine(Path.GetTempPath(), "options2-" + Guid.NewGuid().ToString("N"));
    private readonly string previousDirectory = Environment.CurrentDirectory;

    public OptionsScreensTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        GraphicsDeviceFor.Tabs();

        Directory.CreateDirectory(userPath);
        Environment.CurrentDirectory = userPath;
        ConfigManager.ConfigFilePath = Path.Combine(userPath, "osu!.test.cfg");
        ConfigManager.Configuration.Clear();
        ConfigManager.ConfigurationInt.Clear();
    }

    public void Dispose()
    {
        ConfigManager.sOffset = 0;
        ConfigManager.sSkin = "Default";
        SkinManager.LoadSkin(true);
        Environment.CurrentDirectory = previousDirectory;
        Directory.Delete(userPath, true);
    }

    internal static class GraphicsDeviceFor
    {
        /// <summary>
        /// The graphics tab reads the display mode from the game's device, which a game that never ran has not made
        /// (another test may have left the device of an earlier game).
        /// </summary>
        internal static void Tabs()
        {
            GameBase.graphics = (Microsoft.Xna.Framework.GraphicsDeviceManager)typeof(GeckoEngine.GeckoGame).GetProperty("Graphics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.Instance);
            if (GameBase.graphics.GraphicsDevice == null)
                GameBase.graphics.CreateDevice();
        }
    }

    private static T field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    [Fact]
    public void SkinPickedInTheSkinScreenLoadsItsImages()
    {
        string folder = Path.Combine(userPath, "Skins", "Blue");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "skin.ini"), "[General]\nName: Blue Skin\nAuthor: someone\n");
        using (Bitmap bitmap = new Bitmap(16, 8))
            bitmap.Save(Path.Combine(folder, "menu-button-background.png"), ImageFormat.Png);

        OptionsSkin picker = new OptionsSkin(GameBase.Instance);
        try
        {
            pSprite entry = field<SpriteManager>(picker, "spriteManager").SpriteList.Find(s => Equals(s.Tag, "Blue"));
            entry.Click();

            Assert.Equal("Blue", ConfigManager.sSkin);
            Assert.Equal("Blue Skin", SkinManager.Current.SkinName);
            Assert.Equal(16, SkinManager.Load("menu-button-background").Width);
        }
        finally
        {
            picker.Dispose();
        }
    }

    [Fact]
    public void HitSoundsComeFromThePickedSkinWhileItsSamplesAreUsed()
    {
        string folder = Path.Combine(userPath, "Skins", "Loud");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "skin.ini"), "[General]\nName: Loud\n");
        File.WriteAllBytes(Path.Combine(folder, "normal-hitnormal.wav"), AudioTests.Wav(2));
        osu.Audio.AudioEngine.Initialize();
        var named = (Dictionary<string, int>)typeof(osu.Audio.AudioEngine).GetField("namedSamples", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Func<double> seconds = () =>
        {
            osu.Audio.AudioEngine.PlaySample("normal-hitnormal");
            int channel = Un4seen.Bass.Bass.BASS_SampleGetChannel(named["normal-hitnormal"], false);
            return Un4seen.Bass.Bass.BASS_ChannelBytes2Seconds(channel, Un4seen.Bass.Bass.BASS_ChannelGetLength(channel));
        };
        bool previous = ConfigManager.sSkinSamples;
        ConfigManager.sSkinSamples = true;
        OptionsSkin picker = new OptionsSkin(GameBase.Instance);
        try
        {
            seconds(); // the default skin's, before the pick
            field<SpriteManager>(picker, "spriteManager").SpriteList.Find(s => Equals(s.Tag, "Loud")).Click();
            Assert.Equal(2, seconds(), 1);

            // "Use skin's sound samples" cleared: the game's own sound again
            field<SpriteManager>(picker, "spriteManager").SpriteList.OfType<pText>().First(t => t.Text == "Use skin's sound samples").Click();
            Assert.False(ConfigManager.sSkinSamples);
            Assert.NotEqual(2, seconds(), 1);
        }
        finally
        {
            picker.Dispose();
            ConfigManager.sSkinSamples = previous;
        }
    }

    [Fact]
    public void DimLevelFromTheGraphicsTabIsSavedAndDimsTheBackground()
    {
        GraphicsTab tab = new GraphicsTab(GameBase.Instance);
        tab.InitializeTab();
        try
        {
            field<pSliderBar>(tab, "backgroundDim").SetValue(70, false);
            ConfigManager.SaveConfig();
            ConfigManager.gDimLevel = 0;
            ConfigManager.LoadConfig();

            Assert.Equal(70, (int)ConfigManager.gDimLevel);
            new EventManager(new Beatmap(), new List<string>()).Dispose();
            Assert.Equal(70, EventManager.UserDimLevel);
        }
        finally
        {
            tab.Dispose();
        }
    }

    [Fact]
    public void LanguagePickedInTheGraphicsTabIsKeptAndShownAgain()
    {
        Directory.CreateDirectory("Localisation");
        File.WriteAllText(Path.Combine("Localisation", "de.txt"), "Options_Graphics_Language=Sprache\n");
        GraphicsTab tab = new GraphicsTab(GameBase.Instance);
        tab.InitializeTab();
        try
        {
            field<pDropdown>(tab, "languageDropdown").SetSelected("de", false);
            Assert.Equal("Sprache", LocalisationManager.GetString(OsuString.Options_Graphics_Language));
            ConfigManager.SaveConfig();
            ConfigManager.sLanguage = "en";
            ConfigManager.LoadConfig();
            Assert.Equal("de", ConfigManager.sLanguage);
        }
        finally
        {
            tab.Dispose();
            LocalisationManager.SetLanguage("en");
            GameBase.FadeState = FadeStates.Idle;
        }
    }

    [Fact]
    public void FrameLimiterShowsTheSavedSetting()
    {
        ConfigManager.sFrameSync.Value = FrameSync.Unlimited;
        GraphicsTab tab = new GraphicsTab(GameBase.Instance);
        tab.InitializeTab();
        try
        {
            Assert.Equal(FrameSync.Unlimited, field<pDropdown>(tab, "frameLimitDropdown").SelectedObject);
        }
        finally
        {
            tab.Dispose();
            ConfigManager.sFrameSync.Value = FrameSync.Limit120;
        }
    }

    [Fact]
    public void TheProgressBarOptionThatPlayShowsAsAPieIsNamedSo()
    {
        ConfigManager.sProgressBarType = osu.GameModes.Play.Components.ProgressBarTypes.Pie;
        GraphicsTab tab = new GraphicsTab(GameBase.Instance);
        tab.InitializeTab();
        try
        {
            Assert.Equal("Pie", field<pDropdown>(tab, "progressBarDisplay").SelectedString);
        }
        finally
        {
            tab.Dispose();
        }
    }

    [Fact]
    public void OutOfRangeDimIsClampedAndAnUnreadableEntryIsRefused()
    {
        GraphicsTab tab = new GraphicsTab(GameBase.Instance);
        tab.InitializeTab();
        try
        {
            field<pSliderBar>(tab, "backgroundDim").SetValue(250, false);
            Assert.Equal(100, (int)ConfigManager.gDimLevel);

            ConfigManager.SaveConfig();
            File.WriteAllText(ConfigManager.ConfigFilePath, "gDimLevel = \nsOffset = lots\n");
            ConfigManager.sOffset = 12;
            ConfigManager.LoadConfig();
            Assert.Equal(100, (int)ConfigManager.gDimLevel);
            Assert.Equal(12, ConfigManager.sOffset);
        }
        finally
        {
            tab.Dispose();
        }
    }

    [Fact]
    public void TabletTabFindsTheTabletAndItsConverterStoresAWacomAreaInMillimetres()
    {
        TabletTab tab = new TabletTab(GameBase.Instance);
        tab.InitializeTab();
        try
        {
            tab.SpriteManager.SpriteList.OfType<pText>().First(t => t.Text == "Enable OpenTabletDriver").Click();
            OpenTabletDriverDriver driver = InputManager.DriverOfType<OpenTabletDriverDriver>();
            Assert.True(ConfigManager.gTabletEnabled);
            Assert.True(SpinWait.SpinUntil(() => driver.InputArea != null, 5000));
            // With no area saved, the whole digitizer is mapped.
            Assert.Equal(152f, driver.InputArea.Width);

            // The area a Wacom driver shows in device units, as typed into the converter window.
            TabletAreaConverter converter = new TabletAreaConverter(GameBase.Instance);
            foreach (var edge in new[] { ("_top", 2375f), ("_left", 3800f), ("_bottom", 7125f), ("_right", 11400f) })
                typeof(TabletAreaConverter).GetField(edge.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(converter, edge.Item2);
            typeof(TabletAreaConverter).GetMethod("Apply", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(converter, new object[] { driver,
                AreaConversionHelper.Converters.Single(c => c.DriversUsedIn == "Wacom, VEIKK") });

            Assert.Equal(new System.Numerics.Vector2(76, 47.5f), ConfigManager.gTabletAreaSize);
            Assert.Equal(new System.Numerics.Vector2(76, 47.5f), ConfigManager.gTabletAreaPosition);
            Assert.Equal(76f, driver.InputArea.Width);

            // After a restart the ticked tablet is started again with its saved area.
            InputManager.UnregisterDriver<OpenTabletDriverDriver>();
            InputManager.Initialize(new System.Windows.Forms.Form());
            driver = InputManager.DriverOfType<OpenTabletDriverDriver>();
            Assert.True(SpinWait.SpinUntil(() => driver.InputArea != null, 5000));
            Assert.Equal(76f, driver.InputArea.Width);
        }
        finally
        {
            InputManager.UnregisterDriver<OpenTabletDriverDriver>();
            ConfigManager.gTabletEnabled = false;
            ConfigManager.gTabletAreaSize = ConfigManager.gTabletAreaPosition = System.Numerics.Vector2.Zero;
            tab.Dispose();
        }
    }

    [Fact]
    public void PlayButtonsAreBoundThroughTheBindingList()
    {
        Keys previous = ConfigManager.sKeyboardBind3;
        try
        {
            BindingManager.Set(Bindings.Main2, Keys.Q);
            ConfigManager.sKeyboardBind3 = Keys.C;
            ConfigManager.LoadConfig();

            Assert.Equal(Keys.Q, ConfigManager.sKeyboardBind3);
            Assert.Equal(Bindings.Main2, BindingManager.CheckKey(Keys.Q));
            Assert.StartsWith("_", BindingManager.BindingNames[(int)Bindings._Buttons]);
        }
        finally
        {
            ConfigManager.sKeyboardBind3 = previous;
        }
    }

    [Fact]
    public void OffsetWizardDownloadsItsTutorialSetOnceARun()
    {
        int port = FreePort.Next();
        string web = Path.Combine(userPath, "web");
        Directory.CreateDirectory(Path.Combine(web, "d"));
        File.WriteAllBytes(Path.Combine(web, "d", "3756.osz"), new byte[] { 0x50, 0x4b, 5, 6 });
        string previousHost = ConfigManager.sWebHost;
        ConfigManager.sWebHost = "http://127.0.0.1:" + port;
        FieldInfo complete = typeof(OptionsOffsetWizard).GetField("DownloadComplete", BindingFlags.NonPublic | BindingFlags.Static);
        List<int> downloading = (List<int>)typeof(osu.Online.OsuDirect).GetField("downloading", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        using WebServer.Server server = new WebServer.Server(port, web);
        server.Start();
        try
        {
            OptionsOffsetWizard wizard = new OptionsOffsetWizard(GameBase.Instance);
            wizard.Initialize();
            Assert.True(SpinWait.SpinUntil(() => (bool)complete.GetValue(null), 5000));
            wizard.Dispose();

            // the import of a set without the tutorial's file starts the wizard again
            wizard = new OptionsOffsetWizard(GameBase.Instance);
            wizard.Initialize();
            Assert.DoesNotContain(3756, downloading);
            wizard.Dispose();
        }
        finally
        {
            complete.SetValue(null, false);
            typeof(OptionsOffsetWizard).GetField("Downloaded", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, false);
            ConfigManager.sWebHost = previousHost;
        }
    }
}
