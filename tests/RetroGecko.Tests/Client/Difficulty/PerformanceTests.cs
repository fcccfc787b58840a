using System;
using System.IO;
using System.Threading;
using osu;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Beatmaps.Calculation;
using osu.GameplayElements.Scoring;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Difficulty;

/// <summary>
/// Star ratings and pp through the rosu_pp stand-in, which hands on to the client's managed calculators.
/// </summary>
[Collection("Client statics")]
public class PerformanceTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-performance-" + Guid.NewGuid().ToString("N"));
    private readonly Beatmap beatmap;

    public PerformanceTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        ModManager.ModStatus = Mods.None;
        if (GameBase.Instance == null)
            new GameBase(null);
        beatmap = ModeDifficultyTests.WriteMap(PlayModes.Osu);
    }

    public void Dispose()
    {
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    [Fact]
    public void TheStarsPoolRatesAStandardMapInEveryModeWithItsMods()
    {
        using (var done = new ManualResetEventSlim())
        using (var pool = new StarsCalcPool())
        {
            pool.WorkFinished += (s, e) => done.Set();
            pool.Enqueue(beatmap);
            Assert.True(done.Wait(60000));
        }

        var osu = beatmap.StarRatings[(int)PlayModes.Osu];
        Assert.True(osu[0] > 0);
        Assert.True(osu[(uint)Mods.DoubleTime] > osu[0]);
        Assert.True(osu[(uint)Mods.HalfTime] < osu[0]);
        Assert.True(beatmap.StarRatings[(int)PlayModes.Taiko][0] > 0);
        Assert.Equal(StarRatingType.Lazer, beatmap.StarsType);

        var summary = beatmap.PPSummaries[(int)PlayModes.Osu][0];
        Assert.Equal((uint)beatmap.ObjectCount, summary.maxCombo);
        Assert.True(summary.pp100 > summary.pp98 && summary.pp98 > summary.pp95 && summary.pp95 > 0);
    }

    [Fact]
    public void LivePerformanceGrowsAsAPlayGoesOnAndFallsWithMisses()
    {
        IntPtr attrs = RosuStarRatingCalculator.BuildDifficultyAttrs(beatmap, PlayModes.Osu, 0, false);
        try
        {
            uint objects = RosuStarRatingCalculator.GetMaxComboFromAttrs(attrs);
            Assert.Equal((uint)beatmap.ObjectCount, objects);

            double half = RosuStarRatingCalculator.CalcPPFromAttrs(attrs, 0, false, objects / 2, objects / 2, objects / 2, 0, 0, 0, 0, 0);
            double full = RosuStarRatingCalculator.CalcPPFromAttrs(attrs, 0, false, objects, objects, objects, 0, 0, 0, 0, 0);
            double missed = RosuStarRatingCalculator.CalcPPFromAttrs(attrs, 0, false, objects, objects / 2, objects - 3, 0, 0, 3, 0, 0);

            Assert.True(half > 0);
            Assert.True(full > half);
            Assert.True(missed < full);
        }
        finally
        {
            RosuStarRatingCalculator.FreeDifficultyAttrs(attrs);
        }
    }
}
