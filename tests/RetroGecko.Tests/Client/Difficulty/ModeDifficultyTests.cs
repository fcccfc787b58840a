using System;
using System.IO;
using System.Text;
using System.Threading;
using osu.GameModes.Edit;
using osu.GameModes.Edit.AiMod;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Difficulty;

[Collection("Client statics")]
public class ModeDifficultyTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-modes-difficulty-" + Guid.NewGuid().ToString("N"));

    public ModeDifficultyTests()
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

    /// <summary>
    /// A small map of the mode at 180 BPM: notes on the beat across the field, then a stream of 1/4s with
    /// don/kat (whistle, clap) changes, and a slider at the end.
    /// </summary>
    internal static Beatmap WriteMap(PlayModes mode, string version = "Hard")
    {
        StringBuilder map = new StringBuilder($@"osu file format v14

[General]
AudioFilename: audio.mp3
Mode: {(int)mode}

[Metadata]
Title:Modes
Artist:Someone
Creator:Mapper
Version:{version}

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
            map.AppendLine($"{64 + i % 4 * 128},192,{time},{(i % 4 == 0 ? 5 : 1)},{(i % 3 == 0 ? 2 : 0)}");
        for (int i = 0; i < 32; i++, time += 83)
            map.AppendLine($"{64 + (i * 5) % 4 * 128},192,{time},1,{(i % 4 < 2 ? 0 : 8)}");
        map.AppendLine($"100,300,{time + 250},6,0,B|250:200|400:300,2,300");

        string dir = Path.Combine(BeatmapManager.SongsDirectory, mode.ToString());
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "map.osu"), map.ToString());
        BeatmapManager.ProcessBeatmaps();
        return BeatmapManager.BeatmapAvailable.Find(b => b.PlayMode == mode);
    }

    [Theory]
    [InlineData(PlayModes.Taiko)]
    [InlineData(PlayModes.CatchTheBeat)]
    public void StarRatingOfEachModeRisesWithTheClockRate(PlayModes mode)
    {
        Beatmap beatmap = WriteMap(mode);
        double stars(Mods mods)
        {
            using (var calculator = beatmap.CreateDifficultyCalculator(mode))
                return calculator.GetDifficulty(mods, null, null);
        }

        double normal = stars(Mods.None);

        Assert.True(normal > 0);
        Assert.True(stars(Mods.DoubleTime) > normal);
        Assert.True(stars(Mods.HalfTime) < normal);
    }

    [Fact]
    public void CatchStarsFollowTheCircleSizeWithTheModsApplied()
    {
        Beatmap beatmap = WriteMap(PlayModes.CatchTheBeat);
        double stars(Mods mods)
        {
            using (var calculator = beatmap.CreateDifficultyCalculator(PlayModes.CatchTheBeat))
                return calculator.GetDifficulty(mods, null, null);
        }

        double cs4 = stars(Mods.None);
        double cs4Easy = stars(Mods.Easy);
        File.WriteAllText(beatmap.FilenameFull, File.ReadAllText(beatmap.FilenameFull).Replace("CircleSize:4", "CircleSize:2"));

        // A smaller circle size makes the catcher wider and the map easier; Easy halves the circle size.
        Assert.True(stars(Mods.None) < cs4);
        Assert.Equal(stars(Mods.None), cs4Easy, 6);
    }

    [Fact]
    public void MapsRatedOnManyThreadsAtOnceEachKeepTheirOwnCircleSize()
    {
        Beatmap cs4 = WriteMap(PlayModes.CatchTheBeat);
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "cs2");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "map.osu"), File.ReadAllText(cs4.FilenameFull).Replace("CircleSize:4", "CircleSize:2").Replace("Version:Hard", "Version:Easy"));
        BeatmapManager.ProcessBeatmaps();
        Beatmap cs2 = BeatmapManager.BeatmapAvailable.Find(b => b.Version == "Easy");
        double stars(Beatmap map) => osu.Jobs.DifficultyCalculator.CalculateDifficulty(map, PlayModes.CatchTheBeat, Mods.None);
        double alone2 = stars(cs2), alone4 = stars(cs4);

        // The background jobs run one thread a processor, each rating its own maps.
        int wrong = 0;
        Thread[] threads = new Thread[8];
        for (int t = 0; t < threads.Length; t++)
            (threads[t] = new Thread(() =>
            {
                for (int i = 0; i < 40; i++)
                    if (stars(cs2) != alone2 | stars(cs4) != alone4)
                        Interlocked.Increment(ref wrong);
            })).Start();
        foreach (Thread thread in threads)
            thread.Join();

        Assert.NotEqual(alone2, alone4);
        Assert.Equal(0, wrong);
    }

    [Fact]
    public void RankedCriteriaNameTheHardestDifficultyWhoseLimitsTheMapPasses()
    {
        // Circle size 8 passes Expert's limit of 7, so the spacing check is not reached.
        Beatmap beatmap = WriteMap(PlayModes.CatchTheBeat);
        File.WriteAllText(beatmap.FilenameFull, File.ReadAllText(beatmap.FilenameFull).Replace("CircleSize:4", "CircleSize:8"));

        Assert.Equal(BeatmapDifficulty.Expert, new BeatmapStarCalculator(beatmap, false).GetStars());
    }

    // Four circles a second apart in one combo at 120 BPM, within Normal's limits but for the spacing.
    private static Beatmap writeSpacedMap(string name, params int[] xs)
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
        Beatmap even = writeSpacedMap("even", 100, 200, 300, 400);
        Beatmap uneven = writeSpacedMap("uneven", 100, 200, 400, 100);

        // Even steps of 100 break no limit of Normal: Easy. Steps of 100, 200, 300 are two spacing
        // infringements, more than Normal's one.
        Assert.Equal(BeatmapDifficulty.Easy, new BeatmapStarCalculator(even, false).GetStars());
        Assert.Equal(BeatmapDifficulty.Normal, new BeatmapStarCalculator(uneven, false).GetStars());
    }

    [Fact]
    public void SliderVelocityLimitsGoByHowFastTheSlidersMove()
    {
        // At 60 BPM a multiplier of 1.4 moves at half its 120 BPM speed (0.7), under Normal's limit of 2: Easy.
        Beatmap slow = writeSpacedMap("slow", 100, 200, 300, 400);
        File.WriteAllText(slow.FilenameFull, File.ReadAllText(slow.FilenameFull)
            .Replace("0,500,4,1,0,100,1,0", "0,1000,4,1,0,100,1,0").Replace("SliderMultiplier:1", "SliderMultiplier:1.4"));
        Assert.Equal(BeatmapDifficulty.Easy, new BeatmapStarCalculator(slow, false).GetStars());

        // A -40 section (2.5 times as fast) takes a multiplier of 1 at 120 BPM past Normal's 2 but not Hard's 2.6.
        Beatmap fast = writeSpacedMap("fast", 100, 200, 300, 400);
        File.WriteAllText(fast.FilenameFull, File.ReadAllText(fast.FilenameFull)
            .Replace("0,500,4,1,0,100,1,0", "0,500,4,1,0,100,1,0\n2000,-40,4,1,0,100,0,0"));
        Assert.Equal(BeatmapDifficulty.Normal, new BeatmapStarCalculator(fast, false).GetStars());
    }

    [Fact]
    public void SongSelectAsksForEachMapsStarsInTheModeItIsPlayedIn()
    {
        Beatmap taiko = WriteMap(PlayModes.Taiko);
        ModManager.ModStatus = Mods.DoubleTime;

        BeatmapManager.ScheduleStarRatings();

        double stars = -1;
        for (int i = 0; i < 600 && !taiko.ModsToTaikoDifficultyStars.TryGetValue(Mods.DoubleTime, out stars); i++)
            Thread.Sleep(50);
        Assert.True(stars > 0);
        Assert.Empty(taiko.ModsToOsuDifficultyStars);
    }
}
