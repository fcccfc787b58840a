using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.GameModes.Options;
using Xunit;
using Vector2 = System.Numerics.Vector2;

namespace RetroGecko.Tests.Client;

[Collection("Client statics")]
public class ConfigManagerTests : IDisposable
{
    private readonly string path = Path.Combine(Path.GetTempPath(), "osu!.test-" + Guid.NewGuid().ToString("N") + ".cfg");

    public ConfigManagerTests()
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
    public void SettingsAndPluginKeysSurviveSaveAndLoad()
    {
        ConfigManager.sOffset = -25;
        ConfigManager.sUsername = "player1";
        ConfigManager.sFrameSync = FrameSync.Unlimited;
        ConfigManager.gBenchmarkSortOption = BenchmarkSortOption.DateSubmitted;
        ConfigManager.sMouseSpeed = 1.3;
        ConfigManager.gTabletAreaSize = new Vector2(152.5f, 95);
        ConfigManager.sGridLineColor1 = System.Drawing.Color.FromArgb(10, 20, 30, 40);
        ConfigManager.Configuration["Plugin_example_volume"] = "0.5";
        osu.Audio.AudioEngine.SetVolumeMusic(40);
        ConfigManager.SaveConfig();
        osu.Audio.AudioEngine.SetVolumeMusic(100);

        ConfigManager.sOffset = 0;
        ConfigManager.sUsername = string.Empty;
        ConfigManager.sFrameSync = FrameSync.VSync;
        ConfigManager.gBenchmarkSortOption = BenchmarkSortOption.Score;
        ConfigManager.sMouseSpeed = 1;
        ConfigManager.gTabletAreaSize = Vector2.Zero;
        ConfigManager.sGridLineColor1 = System.Drawing.Color.Empty;
        ConfigManager.Configuration.Clear();
        ConfigManager.LoadConfig();

        Assert.Equal(-25, ConfigManager.sOffset);
        Assert.Equal("player1", ConfigManager.sUsername.Value);
        Assert.Equal(FrameSync.Unlimited, ConfigManager.sFrameSync.Value);
        Assert.Equal(BenchmarkSortOption.DateSubmitted, ConfigManager.gBenchmarkSortOption);
        Assert.Equal(1.3, ConfigManager.sMouseSpeed);
        Assert.Equal(new Vector2(152.5f, 95), ConfigManager.gTabletAreaSize);
        Assert.Equal(System.Drawing.Color.FromArgb(10, 20, 30, 40).ToArgb(), ConfigManager.sGridLineColor1.ToArgb());
        Assert.Equal("0.5", ConfigManager.Configuration["Plugin_example_volume"]);
        Assert.Equal(40, osu.Audio.AudioEngine.VolumeMusic);
        osu.Audio.AudioEngine.SetVolumeMusic(100);
    }

    [Fact]
    public void MissingFileIsCreatedWithTheCurrentSettings()
    {
        ConfigManager.sSkin = "Default";
        ConfigManager.sComboBurst = true;

        ConfigManager.LoadConfig();

        string[] lines = File.ReadAllLines(path);
        Assert.Contains("sSkin = Default", lines);
        Assert.Contains("sComboBurst = True", lines);
    }

    [Fact]
    public void ValuesThatDoNotParseKeepTheSetting()
    {
        ConfigManager.sOffset = 12;
        ConfigManager.sFullscreen = false;
        ConfigManager.sFrameSync = FrameSync.Limit120;
        ConfigManager.gTabletAreaSize = new Vector2(1, 2);
        File.WriteAllLines(path, new[]
        {
            "sOffset = twelve",
            "sFullscreen = maybe",
            "sFrameSync = Sideways",
            "gTabletAreaSize = wide",
            "a line without a value",
            "sSkin = My Skin = v2",
            "OffsetOverride = 1",
        });

        ConfigManager.LoadConfig();

        Assert.Equal(12, ConfigManager.sOffset);
        Assert.False(ConfigManager.sFullscreen);
        Assert.Equal(FrameSync.Limit120, ConfigManager.sFrameSync.Value);
        Assert.Equal(new Vector2(1, 2), ConfigManager.gTabletAreaSize);
        Assert.Equal("My Skin = v2", ConfigManager.sSkin);
        Assert.Equal("1", ConfigManager.Configuration["OffsetOverride"]);
    }

    [Fact]
    public void DimOverrideReachesTheDimLevelTheGameReads()
    {
        ConfigManager.gDimLevel = 30;

        using (new OverrideInt(ConfigManager.sDimLevel, 80))
            Assert.Equal(80, (int)ConfigManager.gDimLevel);

        Assert.Equal(30, (int)ConfigManager.gDimLevel);
    }

    [Fact]
    public void PainterPaletteIsKeptInTheConfigFile()
    {
        ConfigManager.SetPainterCustomPalette(new[] { new Color(255, 0, 16, 128), Color.White }, new[] { "Red|ish", null });
        ConfigManager.SaveConfig();
        ConfigManager.Configuration.Clear();
        ConfigManager.LoadConfig();

        ConfigManager.GetPainterCustomPalette(out Color[] colours, out string[] names);

        Assert.Equal(new[] { new Color(255, 0, 16, 128), Color.White }, colours);
        Assert.Equal(new[] { "Redish", "" }, names);
    }
}
