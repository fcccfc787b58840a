using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using osu;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.PluginSupport;
using RetroGecko.PluginSdk;
using RetroGecko.PluginSdk.Config;
using Xunit;

namespace RetroGecko.Tests.Client.Plugins;

/// <summary>
/// A plug-in with a setting, found by the loader in this test assembly.
/// </summary>
public class SettingPlugin : Plugin
{
    internal static SettingPlugin Last;

    public ConfigItem<int> Volume = 40;

    public SettingPlugin(IGameInterface game) : base(game)
    {
        Last = this;
    }

    public override string PluginId => "settings";
    public override string PluginName => "Setting plug-in";
    public override string PluginAuthor => "Tests";
    public override int? PluginForumTopicId => null;
    public override Version PluginVersion => new Version(1, 0);
}

/// <summary>
/// Plug-ins as the client loads them at start: from Plugins/ under the user's folder, with the game's own interface.
/// </summary>
[Collection("Client statics")]
public class PluginLoaderTests : IDisposable
{
    private readonly string userFolder = Path.Combine(Path.GetTempPath(), "retrogecko-plugins-" + Guid.NewGuid().ToString("N"));
    private readonly string previousDirectory = Environment.CurrentDirectory;

    public PluginLoaderTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        Directory.CreateDirectory(Path.Combine(userFolder, "Plugins"));
        Environment.CurrentDirectory = userFolder;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = previousDirectory;
        try { Directory.Delete(userFolder, true); } catch { }
    }

    private static string examplePlugin([CallerFilePath] string source = "") =>
        Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../../../001_RetroGeckoExamplePlugin/bin/Debug/RetroGecko.ExamplePlugin.dll"));

    [Fact]
    public void ExamplePluginLoadsAndHearsGameLoadAndSceneChange()
    {
        File.Copy(examplePlugin(), Path.Combine(userFolder, "Plugins", "RetroGecko.ExamplePlugin.dll"));
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        GameBase.Mode = OsuModes.Options;

        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // as GameBase.Initialize does at start
        PluginLoader loader = new PluginLoader(new OsuGameInterface(GameBase.Instance));
        typeof(GameBase).GetProperty(nameof(GameBase.PluginLoader)).SetValue(GameBase.Instance, loader);
        try
        {
            loader.InitializePlugins();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("RetroGecko Example Plugin loading...", output.ToString());

        PluginLoader.FireEvent(GameEvent.AfterGameLoad);
        PluginLoader.FireEvent(GameEvent.GameSceneChange);
        GameBase.Scheduler.Update();

        string[] notices = GameBase.spriteManagerOverlayHighest.GetTagged("notice").OfType<pText>().Select(t => t.Text).ToArray();
        Assert.Contains("RetroGecko Example plugin loaded!", notices);
        Assert.Contains("Mode changed! Options", notices);
        loader.Dispose();
        typeof(GameBase).GetProperty(nameof(GameBase.PluginLoader)).SetValue(GameBase.Instance, null);
    }

    [Fact]
    public void PluginSettingIsSavedInTheConfigAndReadBackAtTheNextStart()
    {
        string configFile = Path.Combine(userFolder, "osu!.test.cfg");
        ConfigManager.ConfigFilePath = configFile;
        ConfigManager.Configuration.Clear();

        PluginLoader loader = new PluginLoader(new OsuGameInterface(GameBase.Instance));
        loader.LoadPluginFromPath(typeof(SettingPlugin).Assembly.Location);
        SettingPlugin.Last.Volume.Value = 75;
        loader.WriteConfiguration(ConfigManager.Configuration);
        ConfigManager.SaveConfig();
        loader.Dispose();
        Assert.Contains("Plugin_settings_Volume = 75", File.ReadAllLines(configFile));

        ConfigManager.Configuration.Clear();
        ConfigManager.LoadConfig();
        loader = new PluginLoader(new OsuGameInterface(GameBase.Instance));
        loader.LoadPluginFromPath(typeof(SettingPlugin).Assembly.Location);
        Assert.Equal(40, SettingPlugin.Last.Volume.Value);
        loader.LoadConfiguration(ConfigManager.Configuration);
        Assert.Equal(75, SettingPlugin.Last.Volume.Value);

        // changed while the client runs, then saved on exit over the value read at start
        SettingPlugin.Last.Volume.Value = 76;
        loader.WriteConfiguration(ConfigManager.Configuration);
        ConfigManager.SaveConfig();
        Assert.Contains("Plugin_settings_Volume = 76", File.ReadAllLines(configFile));
        loader.Dispose();
    }
}
