using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using osu;
using osu.GameModes.Edit;
using osu.GameModes.Edit.AiMod;
using osu.GameplayElements.Beatmaps;
using osu.Localisation;
using Xunit;

namespace RetroGecko.Tests.Client.Edit;

[Collection("Client statics")]
public class AiModImGuiTests : IDisposable
{
    // Circles on the beat, a background and a kiai section from 1000 to 2000 ms.
    private const string Map = @"osu file format v14

[General]
AudioFilename: audio.mp3
PreviewTime: 1000

[Metadata]
Title:Test Song
Version:Normal

[Difficulty]
CircleSize:4
SliderMultiplier:1.4

[Events]
0,0,""bg.jpg"",0,0

[TimingPoints]
0,500,4,1,0,100,1,0
KIAI,-100,4,1,0,100,0,1
2000,-100,4,1,0,100,0,0

[HitObjects]
100,100,1000,5,0
200,100,1500,1,2
300,100,2000,1,0
400,100,2500,1,0
";

    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-aimodimgui-" + Guid.NewGuid().ToString("N"));
    private Editor editor;

    private AiModWindowImGui open(int kiai, string general = "")
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "map.osu"), Map.Replace("KIAI", kiai.ToString()).Replace("PreviewTime: 1000", "PreviewTime: 1000" + general));
        BeatmapManager.Current = new Beatmap { ContainingFolder = root, Filename = "map.osu" };
        if (GameBase.Instance == null)
            new GameBase(null);
        if (GameBase.graphics == null)
            GameBase.graphics = (GraphicsDeviceManager)typeof(GeckoEngine.GeckoGame).GetProperty("Graphics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.Instance);
        GameBase.FadeState = FadeStates.Idle;
        editor = new Editor(GameBase.Instance);
        GameBase.RunningGameMode = editor;
        editor.Initialize();
        return new AiModWindowImGui(editor);
    }

    public void Dispose()
    {
        editor?.Dispose();
        GameBase.RunningGameMode = null;
        BeatmapManager.Current = null;
        if (Directory.Exists(root))
            Directory.Delete(root, true);
    }

    private static string[] found(AiModWindowImGui window, AiModType type) => window.Reports[type].Select(r => r.Information).ToArray();

    [Fact]
    public void WindowListsTheUnsnappedObjectUnderComposeAndNothingThereForACleanMap()
    {
        AiModWindowImGui window = open(1000);
        Assert.Empty(found(window, AiModType.Compose));

        editor.hitObjectManager.hitObjects[2].ModifyTime(2013);
        window.RunAiMod();
        Assert.Equal(new[] { "This object is not snapped to the beat." }, found(window, AiModType.Compose));
        Assert.Contains("This object is not snapped to the beat.", found(window, AiModType.All));
    }

    [Fact]
    public void TimingWarnsOfAKiaiThatStartsOffTheBeat()
    {
        string unsnapped = LocalisationManager.GetString(OsuString.AITiming_UnsnappedKiai);
        Assert.DoesNotContain(unsnapped, found(open(1125), AiModType.Timing));
        Dispose();

        Assert.Contains(unsnapped, found(open(1013), AiModType.Timing));
    }

    [Fact]
    public void AManiaMapIsToldOfItsLetterboxAndCountdownAndNotOfItsStacking()
    {
        const string mania = "\nMode: 3\nCountdown: 1\nLetterboxInBreaks: 1\nStackLeniency: 0.1";
        string[] meta = found(open(1000, mania), AiModType.Meta);
        Assert.Contains(LocalisationManager.GetString(OsuString.AIMetaMania_NoManiaLetterbox), meta);
        Assert.Contains(LocalisationManager.GetString(OsuString.AIMetaMania_NoManiaCountdown), meta);
        Assert.DoesNotContain(LocalisationManager.GetString(OsuString.AIMeta_IncorrectStackLeniency), meta);
        Dispose();

        Assert.Contains(LocalisationManager.GetString(OsuString.AIMeta_IncorrectStackLeniency), found(open(1000, "\nStackLeniency: 0.1"), AiModType.Meta));
    }
}
