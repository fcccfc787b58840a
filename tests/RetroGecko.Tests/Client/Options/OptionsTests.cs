using System;
using System.IO;
using Microsoft.Xna.Framework;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using Xunit;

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

    public void Dispose() => File.Delete(path);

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
}
