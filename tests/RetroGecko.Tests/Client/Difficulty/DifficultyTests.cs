using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Beatmaps.Difficulty.Preprocessing;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Evaluators.Aim;
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu.Preprocessing;
using osu.GameplayElements.Scoring;
using osu.Helpers;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Difficulty;

[Collection("Client statics")]
public class DifficultyTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-difficulty-" + Guid.NewGuid().ToString("N"));
    private readonly Beatmap beatmap;

    public DifficultyTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        ModManager.ModStatus = Mods.None;

        // 180 BPM: jumps across the field on the beat, then a stream on 1/4s and a slider.
        StringBuilder map = new StringBuilder(@"osu file format v14

[General]
AudioFilename: audio.mp3

[Metadata]
Title:Stars
Artist:Someone
Creator:Mapper
Version:Hard

[Difficulty]
HPDrainRate:5
CircleSize:4
OverallDifficulty:7
ApproachRate:8
SliderMultiplier:1.6
SliderTickRate:1

[TimingPoints]
0,333.333,4,1,0,100,1,0

[HitObjects]
");
        int time = 1000;
        for (int i = 0; i < 24; i++, time += 333)
            map.AppendLine($"{(i % 2 == 0 ? 64 : 448)},{(i % 4 < 2 ? 64 : 320)},{time},{(i % 4 == 0 ? 5 : 1)},0");
        for (int i = 0; i < 24; i++, time += 83)
            map.AppendLine($"{200 + i % 6 * 20},{150 + i % 3 * 15},{time},1,0");
        map.AppendLine($"100,300,{time + 250},6,0,B|250:200|400:300,2,300");

        string dir = Path.Combine(BeatmapManager.SongsDirectory, "song");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "map.osu"), map.ToString());
        BeatmapManager.ProcessBeatmaps();
        beatmap = Assert.Single(BeatmapManager.BeatmapAvailable);
    }

    public void Dispose()
    {
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private double stars(Mods mods)
    {
        using (var calculator = beatmap.CreateDifficultyCalculator(PlayModes.Osu))
            return calculator.GetDifficulty(mods, null, null);
    }

    [Fact]
    public void StandardStarRatingIsPositiveAndRisesWithTheClockRate()
    {
        double normal = stars(Mods.None);

        Assert.True(normal > 0);
        Assert.True(stars(Mods.DoubleTime) > normal);
        Assert.True(stars(Mods.HalfTime) < normal);
    }

    [Fact]
    public void FlashlightAddsToTheRatingAndFillsTheShownValues()
    {
        var shown = new Dictionary<string, string>();
        var strains = new Dictionary<string, double[]>();
        double flashlight;
        using (var calculator = beatmap.CreateDifficultyCalculator(PlayModes.Osu))
            flashlight = calculator.GetDifficulty(Mods.Flashlight, shown, strains);

        Assert.True(flashlight > stars(Mods.None));
        Assert.Equal(2, shown.Count);
        Assert.Contains(flashlight.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), shown.Values);
        Assert.Equal(new[] { "Aim", "Speed", "Flashlight" }, strains.Keys);
    }

    [Fact]
    public void ACircleWhereTheCursorLeftASliderGivesAFlowAimValueAndNoNaN()
    {
        // A circle, a slider from the same spot whose lagging cursor ends at x 195.328186, and a circle right there.
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "still");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "still.osu"), "osu file format v14\n\n[Metadata]\nTitle:Still\n\n[Difficulty]\nCircleSize:4\n" +
            "OverallDifficulty:7\nApproachRate:8\nSliderMultiplier:1.6\nSliderTickRate:1\n\n[TimingPoints]\n0,333.333,4,1,0,100,1,0\n\n" +
            "[HitObjects]\n100,100,1000,5,0\n100,100,2000,1,0\n100,100,3000,2,0,L|300:100,1,200\n195.328186,100,4000,1,0\n");
        BeatmapManager.ProcessBeatmaps();
        using var calculator = BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Still").CreateDifficultyCalculator(PlayModes.Osu);
        calculator.GetDifficulty(Mods.None, null, null);
        List<DifficultyHitObject> objects = ((IEnumerable<DifficultyHitObject>)typeof(OsuDifficultyCalculator)
            .GetMethod("CreateDifficultyHitObjects", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(calculator, null)).ToList();

        Assert.Equal(0, ((OsuDifficultyHitObject)objects[2]).LazyJumpDistance);
        Assert.False(double.IsNaN(FlowAimEvaluator.EvaluateDifficultyOf(objects[2], true)));
    }

    [Fact]
    public void PerformanceGrowsWithAccuracy()
    {
        double perfect = PPCalculator.Calculate(beatmap, Mods.None, 100, 75, 49, 0, 0, 0);
        double sloppy = PPCalculator.Calculate(beatmap, Mods.None, 90, 75, 41, 7, 1, 0);

        Assert.True(sloppy > 0);
        Assert.True(perfect > sloppy);
    }
}
