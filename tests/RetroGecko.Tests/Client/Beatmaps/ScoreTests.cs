using System;
using System.IO;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Beatmaps;

[Collection("Client statics")]
public class ScoreTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-scores-" + Guid.NewGuid().ToString("N"));

    public ScoreTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
    }

    public void Dispose()
    {
        BeatmapManager.BeatmapAvailable.Clear();
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private static Score play(int c300, int c100, int c50, int miss, Mods mods = Mods.None, bool pass = true)
    {
        return new Score("abc", "player", 1000, 10) { count300 = c300, count100 = c100, count50 = c50, countMiss = miss, enabledMods = mods, pass = pass };
    }

    [Fact]
    public void AccuracyWeighsHitsByValue()
    {
        Assert.Equal((300 + 100 + 50) / 1200f, play(1, 1, 1, 1).accuracy, 5);
        Assert.Equal(1, play(0, 0, 0, 0).accuracy);
    }

    [Theory]
    [InlineData(10, 0, 0, 0, Rankings.X)]
    [InlineData(95, 5, 0, 0, Rankings.S)]
    [InlineData(95, 3, 2, 0, Rankings.A)]
    [InlineData(95, 4, 0, 1, Rankings.A)]
    [InlineData(85, 15, 0, 0, Rankings.A)]
    [InlineData(85, 14, 0, 1, Rankings.B)]
    [InlineData(75, 25, 0, 0, Rankings.B)]
    [InlineData(75, 24, 0, 1, Rankings.C)]
    [InlineData(60, 40, 0, 0, Rankings.D)]
    public void GradeGoesByShareOfThreeHundredsAndMisses(int c300, int c100, int c50, int miss, Rankings expected)
    {
        Assert.Equal(expected, play(c300, c100, c50, miss).ranking);
    }

    [Fact]
    public void HiddenSilversTopGradesAndAFailIsF()
    {
        Assert.Equal(Rankings.XH, play(10, 0, 0, 0, Mods.Hidden).ranking);
        Assert.Equal(Rankings.SH, play(95, 5, 0, 0, Mods.Flashlight).ranking);
        Assert.Equal(Rankings.A, play(85, 15, 0, 0, Mods.Hidden).ranking);
        Assert.Equal(Rankings.F, play(10, 0, 0, 0, pass: false).ranking);
    }

    [Fact]
    public void ModsChangeTheScoreMultiplier()
    {
        Assert.Equal(1.06 * 1.12, ModManager.ScoreMultiplier(Mods.HardRock | Mods.DoubleTime), 6);
        Assert.Equal(0.25, ModManager.ScoreMultiplier(Mods.Easy | Mods.NoFail), 6);
        Assert.Equal(0, ModManager.ScoreMultiplier(Mods.Autoplay | Mods.HardRock));
    }

    [Fact]
    public void LocalScoreIsKeptAcrossAReload()
    {
        Beatmap map = new Beatmap { BeatmapChecksum = "abc" };
        BeatmapManager.BeatmapAvailable.Add(map);
        ScoreManager.InitializeScoreManager();

        Score low = play(10, 0, 0, 0);
        Score high = new Score("abc", "best", 5000, 20) { count300 = 20, pass = true, enabledMods = Mods.Hidden };
        Assert.Equal(1, ScoreManager.NewScore(low, true));
        Assert.Empty(map.Scores);
        Assert.Equal(1, ScoreManager.NewScore(low, false));
        Assert.Equal(1, ScoreManager.NewScore(high, false));
        Assert.Equal(-1, ScoreManager.NewScore(new Score("abc", "none", 0, 0), true));

        BeatmapManager.BeatmapAvailable.Clear();
        Beatmap reloaded = new Beatmap { BeatmapChecksum = "abc" };
        BeatmapManager.BeatmapAvailable.Add(reloaded);
        ScoreManager.InitializeScoreManager();

        Assert.Equal(new[] { "best", "player" }, reloaded.Scores.ConvertAll(s => s.playerName));
        Score kept = reloaded.Scores[0];
        Assert.Equal(5000, kept.totalScore);
        Assert.Equal(20, kept.count300);
        Assert.Equal(Rankings.XH, kept.ranking);
    }
}
