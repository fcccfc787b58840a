using System;
using System.IO;
using System.Text;
using osu.GameModes.Edit;
using osu.GameModes.Edit.AiMod;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Mania;

/// <summary>
/// The ranked-criteria difficulty class outside the editor: its spacing check runs over the map it loads itself.
/// </summary>
[Collection("Client statics")]
public class RankedCriteriaTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-ranked-criteria-" + Guid.NewGuid().ToString("N"));

    public RankedCriteriaTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        ModManager.ModStatus = Mods.None;
    }

    public void Dispose()
    {
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    // Four circles a second apart in one combo at 120 BPM, within Normal's limits but for the spacing.
    private static Beatmap writeMap(string name, params int[] xs)
    {
        StringBuilder map = new StringBuilder(@"osu file format v14

[General]
AudioFilename: audio.mp3
Mode: 0

[Metadata]
Title:Criteria
Artist:Someone
Creator:Mapper
Version:" + name + @"

[Difficulty]
HPDrainRate:4
CircleSize:4
OverallDifficulty:4
ApproachRate:4
SliderMultiplier:1
SliderTickRate:1

[TimingPoints]
0,500,4,1,0,100,1,0

[HitObjects]
");
        for (int i = 0; i < xs.Length; i++)
            map.AppendLine($"{xs[i]},192,{1000 + i * 1000},{(i == 0 ? 5 : 1)},0");
        string dir = Path.Combine(BeatmapManager.SongsDirectory, name);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "map.osu"), map.ToString());
        BeatmapManager.ProcessBeatmaps();
        return BeatmapManager.BeatmapAvailable.Find(b => b.Version == name);
    }

    [Fact]
    public void OutsideTheEditorUnevenSpacingInAComboRaisesTheDifficulty()
    {
        Assert.Null(Editor.Instance);
        Beatmap even = writeMap("even", 100, 200, 300, 400);
        Beatmap uneven = writeMap("uneven", 100, 200, 400, 100);

        // Even steps of 100 break no limit of Normal: Easy. Steps of 100, 200, 300 are two spacing
        // infringements, more than Normal's one.
        Assert.Equal(BeatmapDifficulty.Easy, new BeatmapStarCalculator(even, false).GetStars());
        Assert.Equal(BeatmapDifficulty.Normal, new BeatmapStarCalculator(uneven, false).GetStars());
    }
}
