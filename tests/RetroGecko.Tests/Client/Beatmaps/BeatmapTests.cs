using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements.Scoring;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Beatmaps;

[Collection("Client statics")]
public class BeatmapTests : IDisposable
{
    // 120 BPM (500 ms a beat), slider multiplier 1.4: 140 units a beat.
    private const string Map = @"osu file format v14

[General]
AudioFilename: audio.mp3
AudioLeadIn: 500
PreviewTime: 2000

[Metadata]
Title:Test Song
Artist:Someone
Creator:Mapper
Version:Normal
BeatmapID:77

[Difficulty]
HPDrainRate:6
CircleSize:4
OverallDifficulty:5
ApproachRate:5
SliderMultiplier:1.4
SliderTickRate:1

[Events]
0,0,""bg.png""
2,3500,6000

[TimingPoints]
0,500,4,1,0,100,1,0

[HitObjects]
100,100,1000,5,0
200,100,1500,1,2
100,200,2000,6,0,L|240:200,1,140
256,192,7000,12,0,9000
";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-beatmaps-" + Guid.NewGuid().ToString("N"));
    private readonly List<IncreaseScoreType> judgements = new List<IncreaseScoreType>();
    private readonly List<string> bonuses = new List<string>();

    public BeatmapTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        BeatmapManager.Current = null;
        ModManager.ModStatus = Mods.None;
        AudioEngine.Time = 0;
        HitObjectManager.ForcedHit += record;
    }

    public void Dispose()
    {
        HitObjectManager.ForcedHit -= record;
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private void record(IncreaseScoreType value, bool increaseCombo, string comboBonus)
    {
        judgements.Add(value);
        bonuses.Add(comboBonus);
    }

    private static string writeSong(string folder, string file, string text)
    {
        string dir = Path.Combine(BeatmapManager.SongsDirectory, folder);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, file), text);
        return dir;
    }

    private static HitObjectManager load(Beatmap beatmap)
    {
        HitObjectManager hom = new HitObjectManagerOsu { Beatmap = beatmap };
        hom.LoadFile();
        return hom;
    }

    private Beatmap scanOne(string text)
    {
        writeSong("song", "map.osu", text);
        BeatmapManager.ProcessBeatmaps();
        return Assert.Single(BeatmapManager.BeatmapAvailable);
    }

    [Fact]
    public void SongsFolderScanFindsTheBeatmapAndItsObjects()
    {
        writeSong("1 Someone - Test Song", "Someone - Test Song (Mapper) [Normal].osu", Map);
        writeSong("2 audio only", "track.mp3", "not really audio");
        writeSong("3 broken", "broken.osu", "this is not a beatmap");

        Assert.True(BeatmapManager.CheckNewFiles());
        BeatmapManager.ProcessBeatmaps();
        Assert.False(BeatmapManager.CheckNewFiles());

        Assert.Equal(2, BeatmapManager.BeatmapAvailable.Count);
        Assert.Equal(1, BeatmapManager.TotalAudioOnly);
        Beatmap b = BeatmapManager.BeatmapAvailable.Find(m => m.BeatmapPresent);
        Assert.Equal("Someone - Test Song [Normal]", b.DisplayTitle);
        Assert.Equal("audio.mp3", b.AudioFilename);
        Assert.Equal(500, b.AudioLeadIn);
        Assert.Equal(2000, b.PreviewTime);
        Assert.Equal(4, b.ObjectCount);
        Assert.Equal(120, b.BeatsPerMinute, 3);
        Assert.Equal(8, b.DrainLength);
        Assert.Same(b, BeatmapManager.GetBeatmapByChecksum(b.BeatmapChecksum));
        Assert.Same(b, BeatmapManager.GetBeatmapById(77));

        BeatmapManager.Current = b;
        HitObjectManager hom = new HitObjectManagerOsu();
        hom.LoadFile();

        Assert.Collection(hom.hitObjects,
            h => Assert.IsType<HitCircleOsu>(h),
            h => Assert.Equal(HitObjectSoundType.Whistle, h.SoundType),
            h => Assert.IsType<SliderOsu>(h),
            h => Assert.IsType<SpinnerOsu>(h));
        Assert.Equal(new[] { 1, 2, 1, 1 }, hom.hitObjects.ConvertAll(h => h.ComboNumber));
        Assert.Equal(new[] { false, true, true, true }, hom.hitObjects.ConvertAll(h => h.LastInCombo));

        // 140 units at 140 units a beat: one beat, so the slider ends at 2500 with no tick before its end.
        Slider s = (Slider)hom.hitObjects[2];
        Assert.Equal(2500, s.EndTime);
        Assert.Equal(new Vector2(240, 200), s.EndPosition);
        Assert.Equal(new[] { 2500 }, s.sliderScoreTimingPoints);
        Assert.Equal(9000, hom.hitObjects[3].EndTime);

        EventBreak brk = Assert.Single(hom.eventManager.eventBreaks);
        Assert.Equal(2500, brk.Length);
        Assert.NotNull(hom.eventManager.backgroundEvent);
        AudioEngine.Time = 4000;
        hom.eventManager.Update();
        Assert.True(EventManager.BreakMode);
        Assert.Same(brk, EventManager.BreakCurrent);
    }

    [Fact]
    public void UnreadableLinesAndMissingSectionsKeepDefaults()
    {
        Beatmap b = scanOne(@"osu file format v9

[HitObjects]
100,100,1000,1,0
this,is,not,an,object
100,100
100,100,1100,2,0,B,1,100
300,300,1200,1,0
");
        Assert.Equal(5, b.DifficultyOverall);
        Assert.Equal(5, b.DifficultyApproachRate);
        Assert.Equal(9, b.BeatmapVersion);

        HitObjectManager hom = load(b);
        Assert.Equal(new[] { 1000, 1200 }, hom.hitObjects.ConvertAll(h => h.StartTime));
        Assert.Null(Beatmap.ParseControlPoint("100,abc"));
        Assert.Null(Beatmap.ParseControlPoint("100"));
    }

    [Fact]
    public void ApproachRateFollowsOverallDifficultyWhenNotGiven()
    {
        Beatmap b = scanOne("osu file format v5\n[Difficulty]\nOverallDifficulty:8\n");
        Assert.Equal(8, b.DifficultyApproachRate);
    }

    [Fact]
    public void FileWithoutHeaderIsUnreadable()
    {
        writeSong("x", "x.osu", "[General]\nAudioFilename: a.mp3\n");
        Beatmap b = new Beatmap { ContainingFolder = Path.Combine(BeatmapManager.SongsDirectory, "x"), Filename = "x.osu" };
        Assert.Throws<OsuFileUnreadableException>(() => b.ReadSections());
    }

    [Fact]
    public void InheritedPointSpeedsTheSliderUpAndRepeatsAddSpans()
    {
        Beatmap b = scanOne(@"osu file format v14
[Difficulty]
SliderMultiplier:1
SliderTickRate:2
[TimingPoints]
0,1000,4,1,0,100,1,0
500,-50,4,1,0,100,0,0
[HitObjects]
0,0,1000,2,0,L|200:0,3,200
");
        // 100 units a beat, doubled by the inherited point: 200 units in 1000 ms; three spans.
        Slider s = (Slider)load(b).hitObjects[0];
        Assert.Equal(4000, s.EndTime);
        Assert.Equal(new[] { 2000, 3000 }, s.sliderRepeatPoints);
        Assert.Equal(new[] { 1500, 2000, 2500, 3000, 3500, 4000 }, s.sliderScoreTimingPoints);
        Assert.Equal(new Vector2(200, 0), s.EndPosition);
        Assert.Equal(new Vector2(100, 0), s.PositionAtTime(2500));
    }

    [Fact]
    public void PerfectCurvePassesItsMiddlePointAndIsCutToLength()
    {
        Beatmap b = scanOne(@"osu file format v14
[TimingPoints]
0,500,4,1,0,100,1,0
[HitObjects]
0,100,1000,2,0,P|100:0|200:100,1,157.08
");
        Slider s = (Slider)load(b).hitObjects[0];
        // The circle of radius 100 round (100,100) from (0,100) through (100,0) to (200,100), cut to a quarter.
        Vector2 eighth = s.PositionAtLength(157.08 / 2);
        Assert.InRange(Vector2.Distance(eighth, new Vector2(29.29f, 29.29f)), 0, 1);
        Assert.InRange(Vector2.Distance(s.EndPosition, new Vector2(100, 0)), 0, 1);
    }

    [Fact]
    public void HitsAreJudgedByTheirErrorAndComboEndsByTheComboRecord()
    {
        HitObjectManager hom = load(scanOne(Map));
        // OD 5: 300 within 50 ms, 100 within 100, 50 within 150.
        AudioEngine.Time = 1040;
        Assert.Equal(IncreaseScoreType.Hit300, hom.Hit(hom.hitObjects[0]));
        AudioEngine.Time = 1580;
        Assert.Equal(IncreaseScoreType.Hit100k, hom.Hit(hom.hitObjects[1]));
        Assert.Equal(new List<string> { "", "k" }, bonuses);
        Assert.Equal(IncreaseScoreType.Ignore, hom.Hit(hom.hitObjects[1]));

        judgements.Clear();
        HitObjectManager again = load(BeatmapManager.BeatmapAvailable[0]);
        AudioEngine.Time = 1000;
        again.Hit(again.hitObjects[0]);
        AudioEngine.Time = 1510;
        again.Hit(again.hitObjects[1]);
        Assert.Equal(new List<IncreaseScoreType> { IncreaseScoreType.Hit300, IncreaseScoreType.Hit300g }, judgements);

        judgements.Clear();
        bonuses.Clear();
        HitObjectManager third = load(BeatmapManager.BeatmapAvailable[0]);
        AudioEngine.Time = 1130;
        third.Hit(third.hitObjects[0]);
        AudioEngine.Time = 1500;
        third.Hit(third.hitObjects[1]);
        Assert.Equal(new List<IncreaseScoreType> { IncreaseScoreType.Hit50, IncreaseScoreType.Hit300m }, judgements);
        Assert.Equal("b", bonuses[1]);
    }

    [Fact]
    public void UnclickedObjectsAreMissedOnceTheirTimeHasPassed()
    {
        HitObjectManager hom = load(scanOne(Map));
        AudioEngine.Time = 1140;
        hom.Update();
        Assert.Empty(judgements);
        AudioEngine.Time = 1151;
        hom.Update();
        Assert.Equal(IncreaseScoreType.Miss, Assert.Single(judgements));

        // The slider head missed breaks the combo; the untracked slider end is a miss.
        AudioEngine.Time = 2200;
        hom.Update();
        Assert.Equal(IncreaseScoreType.MissHpOnly, judgements[judgements.Count - 1]);
        AudioEngine.Time = 2500;
        hom.Update();
        Assert.Equal(IncreaseScoreType.Miss, judgements[judgements.Count - 1]);
    }

    [Fact]
    public void SliderFollowedToTheEndIsAThreeHundred()
    {
        HitObjectManager hom = load(scanOne(Map));
        Slider s = (Slider)hom.hitObjects[2];
        AudioEngine.Time = 2000;
        Assert.True(s.sliderStartCircle.Hit() > 0);
        Assert.Equal(IncreaseScoreType.Ignore, s.Track(s.PositionAtTime(2400), true, 2400));
        Assert.Equal(IncreaseScoreType.SliderRepeat, s.Track(s.PositionAtTime(2500), true, 2500));
        AudioEngine.Time = 2500;
        hom.Update();
        Assert.Equal(IncreaseScoreType.Hit300g, judgements[judgements.Count - 1]);
    }

    [Fact]
    public void SpinnerJudgementGoesByTheTurnsMade()
    {
        HitObjectManager hom = load(scanOne(Map));
        Spinner spinner = (Spinner)hom.hitObjects[3];
        // OD 5: five turns a second for two seconds.
        Assert.Equal(10, spinner.rotationRequirement);
        List<IncreaseScoreType> spins = new List<IncreaseScoreType>();
        for (int i = 0; i <= 12 * 8; i++)
        {
            double a = i * Math.PI / 4;
            spins.Add(spinner.Spin(Spinner.Centre + new Vector2((float)Math.Cos(a), (float)Math.Sin(a)) * 50, true));
        }
        Assert.Equal(IncreaseScoreType.SpinnerSpin, spins.Find(r => r != IncreaseScoreType.Ignore));
        Assert.Equal(9, spins.FindAll(r => r == IncreaseScoreType.SpinnerSpinPoints).Count);
        Assert.Equal(2, spins.FindAll(r => r == IncreaseScoreType.SpinnerBonus).Count);
        Assert.Equal(IncreaseScoreType.Hit300, spinner.CheckEnd());

        Spinner idle = (Spinner)load(BeatmapManager.BeatmapAvailable[0]).hitObjects[3];
        idle.Spin(Spinner.Centre + new Vector2(50, 0), false);
        idle.Spin(Spinner.Centre + new Vector2(-50, 0), false);
        Assert.Equal(IncreaseScoreType.Miss, idle.CheckEnd());
    }

    [Fact]
    public void HardRockTightensWindowsAndShrinksCircles()
    {
        HitObjectManager hom = load(scanOne(Map));
        float radius = HitObjectManager.HitObjectRadius;
        int window = HitObjectManager.hitWindow300;
        hom.UpdateVariables(Mods.HardRock);
        Assert.True(HitObjectManager.HitObjectRadius < radius);
        Assert.True(HitObjectManager.hitWindow300 < window);
        // AR 5 becomes 7: 1200 - 750 * 2 / 5 ms of approach.
        Assert.Equal(900, HitObjectManager.PreEmpt);
    }
}
