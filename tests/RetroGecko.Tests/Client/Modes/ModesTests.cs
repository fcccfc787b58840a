using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Fruits;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Scoring.Processors;
using osu.Input;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Modes;

/// <summary>
/// The other play modes: a fruits map played through its manager and catcher to a score from its processor,
/// and the score processors' rules (perfect plays worth a million, combo and accuracy shares, tiny droplets).
/// </summary>
[Collection("Client statics")]
public class ModesTests : IDisposable
{
    // Three fruits in one combo at the middle, one at the left edge (a new combo), then a slider falling
    // straight down the middle: head fruit, tiny droplets, a droplet on its tick and an end fruit.
    private const string CatchMap = @"osu file format v14

[General]
AudioFilename: song.wav
Mode: 2

[Difficulty]
HPDrainRate:5
CircleSize:5
OverallDifficulty:5
ApproachRate:5
SliderMultiplier:2
SliderTickRate:2

[TimingPoints]
0,500,4,1,0,100,1,0

[HitObjects]
256,192,1000,5,0
256,192,1500,1,0
256,192,2000,1,0
20,192,2500,5,0
256,300,3000,6,0,L|256:100,1,200
";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-modes-" + Guid.NewGuid().ToString("N"));
    private readonly List<(IncreaseScoreType value, bool combo, string bonus)> judgements = new List<(IncreaseScoreType, bool, string)>();

    public ModesTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        BeatmapManager.Current = null;
        ModManager.ModStatus = Mods.None;
        AudioEngine.Time = 0;
        InputManager.PressedKeys.Clear();
        HitObjectManager.ForcedHit += record;
    }

    public void Dispose()
    {
        HitObjectManager.ForcedHit -= record;
        InputManager.PressedKeys.Clear();
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private void record(IncreaseScoreType value, bool increaseCombo, string comboBonus)
    {
        judgements.Add((value, increaseCombo, comboBonus));
    }

    private static HitObjectManagerFruits loadCatch()
    {
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "catch");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "catch.osu"), CatchMap);
        BeatmapManager.ProcessBeatmaps();
        BeatmapManager.Current = Assert.Single(BeatmapManager.BeatmapAvailable);
        HitObjectManagerFruits hom = new HitObjectManagerFruits();
        hom.LoadFile();
        return hom;
    }

    private static Score score()
    {
        return new Score("abc", "player", 0, 0);
    }

    [Fact]
    public void CatchMapPlaysThroughTheCatcherToAScoreFromTheFruitsProcessor()
    {
        HitObjectManagerFruits hom = loadCatch();
        Assert.Equal(PlayModes.CatchTheBeat, hom.Beatmap.PlayMode);
        List<HitObject> objects = hom.hitObjects;
        // The slider lasts a beat: a droplet on the tick at 3250, tiny droplets every 62.5 ms between.
        Assert.Equal(new[] { 1000, 1500, 2000, 2500, 3000, 3062, 3125, 3187, 3250, 3312, 3375, 3437, 3500 }, objects.ConvertAll(h => h.StartTime));
        Assert.IsType<HitCircleFruitsTickTiny>(objects[5]);
        Assert.IsType<HitCircleFruitsTick>(objects[8]);

        Score s = score();
        s.Processor = Player.CreateScoreProcessor(s, PlayModes.CatchTheBeat, objects);
        // The catcher waits in the middle: everything but the fruit at the left edge is caught as it lands.
        ForcedHitHandler toScore = (value, combo, bonus) => Player.AddScoreChange(s, value, combo);
        HitObjectManager.ForcedHit += toScore;
        for (int time = 0; time <= 3600; time += 16)
        {
            AudioEngine.Time = time;
            hom.Update();
        }
        HitObjectManager.ForcedHit -= toScore;

        Assert.True(objects.TrueForAll(h => h.IsHit));
        Assert.Equal((IncreaseScoreType.Hit300g, true, "g"), judgements[2]);
        Assert.Equal((IncreaseScoreType.Miss, true, "b"), judgements[3]);
        Assert.Equal((IncreaseScoreType.FruitTickTiny, false, ""), judgements[5]);
        Assert.Equal((IncreaseScoreType.FruitTick, true, ""), judgements[8]);
        Assert.Equal((IncreaseScoreType.Hit300g, true, "g"), judgements[12]);
        Assert.InRange(s.totalScore, 500000, 999999);

        // A click on a fruit judges nothing: only the catcher does.
        Assert.Null(hom.FindCircleAt(256, 340, false));
    }

    [Fact]
    public void CatcherWalksWithTheArrowKeysTwiceAsFastWithShiftAndStaysOnTheField()
    {
        HitObjectManagerFruits hom = loadCatch();
        AudioEngine.Time = 1000;
        hom.Update();
        InputManager.PressedKeys.Add(Keys.Left);
        AudioEngine.Time = 1100;
        hom.Update();
        Assert.Equal(156, hom.Catcher.X);

        InputManager.PressedKeys.Add(Keys.LeftShift);
        AudioEngine.Time = 1150;
        hom.Update();
        Assert.Equal(56, hom.Catcher.X);
        AudioEngine.Time = 1250;
        hom.Update();
        Assert.Equal(0, hom.Catcher.X);

        // The fruit at 1500 in the middle falls past the catcher at the left edge.
        InputManager.PressedKeys.Clear();
        AudioEngine.Time = 1500;
        hom.Update();
        Assert.Equal(IncreaseScoreType.Miss, judgements[judgements.Count - 1].value);
        Assert.True(hom.Catcher.Catches(20));
    }

    [Fact]
    public void AFruitTooFarFromTheNextForTheDashingCatcherNeedsAHyperDash()
    {
        HitObjectManagerFruits hom = loadCatch();
        hom.InitializeHyperDash(106);
        List<HitObject> objects = hom.hitObjects;
        HitCircleFruits toEdge = (HitCircleFruits)objects[2];
        HitCircleFruits fromEdge = (HitCircleFruits)objects[3];

        // 500 ms to the next fruit in the same place leaves 1000 units of dash to spare.
        Assert.Equal(1000, ((HitCircleFruits)objects[0]).DistanceToHyperDash);
        Assert.False(((HitCircleFruits)objects[0]).IsHyperDash());
        // 236 units at 2 units a millisecond: 130 of them lie beyond the catcher's width, well within 500 ms.
        Assert.Equal(870, toEdge.DistanceToHyperDash);
        Assert.False(fromEdge.IsHyperDash());

        // A catcher with no width and only 10 ms: out of reach.
        toEdge.StartTime = fromEdge.StartTime - 10;
        hom.InitializeHyperDash(0);
        Assert.Equal(20 - 236, toEdge.DistanceToHyperDash);
        Assert.Same(fromEdge, toEdge.HyperDashTarget);
    }

    [Fact]
    public void FruitsProcessorGivesAMillionForAPerfectPlayWithTinyDropletsTheirOwnShare()
    {
        HitObjectManagerFruits hom = loadCatch();
        Score perfect = score();
        perfect.Processor = Player.CreateScoreProcessor(perfect, PlayModes.CatchTheBeat, hom.hitObjects);
        Score noTiny = score();
        noTiny.Processor = Player.CreateScoreProcessor(noTiny, PlayModes.CatchTheBeat, hom.hitObjects);

        foreach (HitObject h in hom.hitObjects)
        {
            IncreaseScoreType value = h is HitCircleFruitsTickTiny ? IncreaseScoreType.FruitTickTiny
                : h is HitCircleFruitsTick ? IncreaseScoreType.FruitTick
                : h.LastInCombo ? IncreaseScoreType.Hit300g : IncreaseScoreType.Hit300;
            Player.AddScoreChange(perfect, value, h.CountCombo);
            if (value != IncreaseScoreType.FruitTickTiny)
                Player.AddScoreChange(noTiny, value, h.CountCombo);
        }

        // Droplets are bonus on top of the million.
        Assert.Equal(1000010, perfect.totalScore);
        Assert.InRange(noTiny.totalScore, 800000, 990000);
    }

    [Fact]
    public void ManiaProcessorSharesComboAndAccuracyAndAMissBreaksTheCombo()
    {
        List<HitObject> objects = new List<HitObject>();
        for (int i = 0; i < 20; i++)
            objects.Add(new HitCircle(new Microsoft.Xna.Framework.Vector2(0, 0), 1000 + i * 100, false, HitObjectSoundType.Normal));

        Score perfect = score();
        perfect.Processor = Player.CreateScoreProcessor(perfect, PlayModes.OsuMania, objects);
        for (int i = 0; i < 20; i++)
        {
            perfect.count300++;
            Player.AddScoreChange(perfect, IncreaseScoreType.Hit300, true);
        }
        Assert.Equal(1000000, perfect.totalScore);

        // A miss in the middle: the combo starts again (its share falls to about 136000 of 200000), and
        // accuracy 19/20 is raised to 2 + 2 * 0.95.
        Score missed = score();
        missed.Processor = Player.CreateScoreProcessor(missed, PlayModes.OsuMania, objects);
        for (int i = 0; i < 20; i++)
        {
            if (i == 10)
            {
                missed.countMiss++;
                Player.AddScoreChange(missed, IncreaseScoreType.Miss, true);
                continue;
            }
            missed.count300++;
            Player.AddScoreChange(missed, IncreaseScoreType.Hit300, true);
        }
        double accuracyShare = 800000 * Math.Pow(0.95, 2 + 2 * 0.95);
        Assert.InRange(missed.totalScore - accuracyShare, 135000, 137000);

        // Half the play, all 300s: half the accuracy share.
        Score half = score();
        half.Processor = Player.CreateScoreProcessor(half, PlayModes.OsuMania, objects);
        for (int i = 0; i < 10; i++)
        {
            half.count300++;
            Player.AddScoreChange(half, IncreaseScoreType.Hit300, true);
        }
        Assert.Equal(400000, ((ScoreProcessorMania)half.Processor).AccuracyScore, 3);

        // The stage's best judgement, its 320 (Hit300g), is worth a 300 in the combo share, as in accuracy.
        objects.ForEach(h => h.LastInCombo = true);
        Score plain = score();
        plain.Processor = Player.CreateScoreProcessor(plain, PlayModes.OsuMania, objects);
        for (int i = 0; i < 20; i++)
        {
            plain.count300++;
            Player.AddScoreChange(plain, IncreaseScoreType.Hit300, true);
        }
        Assert.Equal(1000000, plain.totalScore);
    }

    [Fact]
    public void StandardProcessorOfTaikoWeighsAccuracyToTheTenthAndModsMultiply()
    {
        List<HitObject> objects = new List<HitObject>();
        for (int i = 0; i < 10; i++)
            objects.Add(new HitCircle(new Microsoft.Xna.Framework.Vector2(0, 0), 1000 + i * 100, false, HitObjectSoundType.Normal));

        Score s = score();
        s.enabledMods = Mods.NoFail;
        s.Processor = Player.CreateScoreProcessor(s, PlayModes.Taiko, objects);
        for (int i = 0; i < 10; i++)
        {
            if (i < 9) s.count300++; else s.count100++;
            Player.AddScoreChange(s, i < 9 ? IncreaseScoreType.Hit300 : IncreaseScoreType.Hit100, true);
        }
        // Combo part: the 100 at combo 10 is worth a third of a 300 there; accuracy (2800/3000)^10.
        double combo = 0, comboMax = 0;
        for (int c = 1; c <= 10; c++)
        {
            comboMax += 300 * (1 + c / 10.0);
            combo += (c < 10 ? 300 : 100) * (1 + c / 10.0);
        }
        double expected = (700000 * combo / comboMax + 300000 * Math.Pow(2800 / 3000.0, 10)) * 0.5;
        Assert.Equal((int)Math.Round(expected), s.totalScore);

        // Standard keeps its own score; no objects to learn from give no score.
        Assert.Null(Player.CreateScoreProcessor(score(), PlayModes.Osu, objects));
        Score empty = score();
        empty.Processor = Player.CreateScoreProcessor(empty, PlayModes.OsuMania, new List<HitObject>());
        Player.AddScoreChange(empty, IncreaseScoreType.Hit300, true);
        Assert.Equal(0, empty.totalScore);
    }
}
