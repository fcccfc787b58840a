using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets.Mania;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Fruits;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Scoring.Processors;
using osu.Graphics.Sprites;
using osu.Input;
using osu_common;
using osu.GameplayElements.HitObjects.Mania;
using Xunit;
using XKeys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Modes;

/// <summary>
/// The drum, fruits and key modes as a user plays them: a taiko map through the player with the bound keys
/// (the first and third for a don, the second and fourth for a kat) to its results, with Relax, and failed with no input;
/// the drum rule that the wrong key misses; autoplay of the drum and fruits modes; a 4-key map with Autoplay
/// to its results with a mania score, HardRock's windows, failed with no input, the judgement of holds, and its star rating.
/// </summary>
[Collection("Client statics")]
public class PlayedModesTests : IDisposable
{
    private sealed class Window : Form
    {
        internal void Key(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
            OnKeyUp(new KeyEventArgs(key));
        }
    }

    // A don, a kat (whistle), a don, a kat (clap) and a one-beat drum roll.
    private const string taikoMap = "osu file format v14\n\n[General]\nAudioFilename: audio.wav\nAudioLeadIn: 0\nMode: 1\n\n" +
        "[Metadata]\nTitle:Drums\nArtist:Someone\nCreator:Tester\nVersion:Taiko\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:5\nOverallDifficulty:2\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n" +
        "[HitObjects]\n256,192,600,5,0\n256,192,1100,1,2\n256,192,1600,1,0\n256,192,2100,1,8\n256,192,2600,2,0,L|356:192,1,140\n";

    // One note in each of the four columns, then a hold in the second and a chord of the outer two.
    private const string maniaMap = "osu file format v14\n\n[General]\nAudioFilename: audio.wav\nAudioLeadIn: 0\nMode: 3\n\n" +
        "[Metadata]\nTitle:Keys\nArtist:Someone\nCreator:Tester\nVersion:4K\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n" +
        "[HitObjects]\n64,192,600,1,0\n192,192,850,1,0\n320,192,1100,1,0\n448,192,1350,1,0\n" +
        "192,192,1600,128,0,2400:0:0:0:0:\n64,192,2600,1,0\n448,192,2600,1,0\n";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-taiko-" + Guid.NewGuid().ToString("N"));
    private readonly Window window = new Window();
    private Player player;

    public PlayedModesTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.spriteManager ??= new SpriteManager();
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        GameBase.graphics ??= (GraphicsDeviceManager)GameBase.Instance.Services.GetService(typeof(IGraphicsDeviceManager));
        InputManager.Initialize(window);
        InputManager.HandleInput = true;
        InputManager.ReplayMode = false;
        InputManager.PressedKeys.Clear();
        GameBase.Mode = OsuModes.Play;
        GameBase.FadeState = FadeStates.Idle;
        GameBase.Scheduler.Update();
        AudioEngine.Update();
        AudioEngine.SetPlaybackRate(1);
        ModManager.ModStatus = Mods.None;
    }

    public void Dispose()
    {
        player?.Dispose();
        GameBase.Scheduler.Update();
        GameBase.FadeState = FadeStates.Idle;
        GameBase.Mode = OsuModes.Unknown;
        ModManager.Reset();
        Player.Mode = PlayModes.Osu;
        InputManager.ReplayMode = false;
        InputManager.MouseButtonInstantRelease = false;
        InputManager.PressedKeys.Clear();
        AudioEngine.FreeMusic();
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        window.Dispose();
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private static void load(string folder, string map)
    {
        string dir = Path.Combine(BeatmapManager.SongsDirectory, folder);
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "audio.wav"), AudioTests.Wav(6));
        File.WriteAllText(Path.Combine(dir, "map.osu"), map);
        BeatmapManager.ProcessBeatmaps();
        BeatmapManager.Current = Assert.Single(BeatmapManager.BeatmapAvailable);
    }

    /// <summary>
    /// Starts the player on the current map and runs frames as the game loop does until it asks for another
    /// screen; press is asked each frame for a key to press now.
    /// </summary>
    private void play(Func<int, Keys> press)
    {
        player = new Player(GameBase.Instance);
        player.Initialize();
        GameBase.FadeState = FadeStates.Idle;
        DateTime until = DateTime.Now.AddMilliseconds(15000);
        while (GameBase.FadeState != FadeStates.Out && DateTime.Now < until)
        {
            AudioEngine.Update();
            Keys key = press(AudioEngine.Time);
            if (key != Keys.None)
                window.Key(key);
            InputManager.UpdateFrame();
            player.Update(new GameTime());
            GameBase.Scheduler.Update();
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void TaikoMapPlaysWithTheDrumKeysToItsResultsWithAScoreFromTheStandardProcessor()
    {
        load("taiko", taikoMap);
        int[] times = { 600, 1100, 1600, 2100, 2650, 2800 };
        Keys[] keys = { Keys.Z, Keys.X, Keys.C, Keys.V, Keys.Z, Keys.C };
        int next = 0;
        play(time =>
        {
            if (next >= times.Length || time < times[next])
                return Keys.None;
            return keys[next++];
        });

        Score score = Player.currentScore;
        Assert.Equal(FadeStates.Out, GameBase.FadeState);
        Assert.Equal(PlayModes.Taiko, Player.Mode);
        Assert.True(score.pass);
        Assert.Equal(0, score.countMiss);
        // Four drum hits and the roll, whose two hits were enough for its 300.
        Assert.Equal(5, score.count300 + score.count100 + score.count50);
        Assert.IsType<ScoreProcessorOsu>(score.Processor);
        // A perfect play is worth a million; each hit on the roll earns 100 more.
        Assert.Equal(1000200, score.Processor.TotalScore);
        Assert.Equal(score.Processor.TotalScore, score.totalScore);
    }

    [Fact]
    public void AutoplayDrumsTheTaikoMapToItsResultsWithNoMiss()
    {
        load("taiko", taikoMap);
        ModManager.ModStatus = Mods.Autoplay;

        play(time => Keys.None);

        Assert.Equal(FadeStates.Out, GameBase.FadeState);
        Assert.True(Player.currentScore.pass);
        Assert.Equal(0, Player.currentScore.countMiss);
        Assert.Equal(5, Player.currentScore.count300);
    }

    [Fact]
    public void AutoplayWalksTheCatcherUnderEveryFruit()
    {
        // Fruits at the middle, the left edge, the right edge and the middle again.
        load("catch", taikoMap.Replace("Mode: 1", "Mode: 2").Replace("256,192,1100", "0,192,1100").Replace("256,192,1600", "512,192,1600"));
        ModManager.ModStatus = Mods.Autoplay;

        play(time => Keys.None);

        Assert.Equal(PlayModes.CatchTheBeat, Player.Mode);
        Assert.True(Player.currentScore.pass);
        Assert.Equal(0, Player.currentScore.countMiss);
    }

    [Fact]
    public void AZeroLengthCatchSpinnerLoadsAsOneBanana()
    {
        load("catch", taikoMap.Replace("Mode: 1", "Mode: 2") + "256,192,3000,12,0,3000\n");
        HitObjectManager hom = new HitObjectManagerFruits();

        // Loaded aside, so that a spinner whose bananas never end fails the test instead of hanging it.
        System.Threading.Tasks.Task loading = System.Threading.Tasks.Task.Run(() => hom.LoadFile());
        Assert.True(loading.Wait(5000), "loading the map never ends");
        Assert.Single(hom.hitObjects.FindAll(h => h is HitCircleFruitsSpin));
    }

    [Fact]
    public void ACatchPlaysReplayKeepsTheCatchersPlace()
    {
        load("catch", taikoMap.Replace("Mode: 1", "Mode: 2"));

        // Right held for the first 200 ms: the catcher walks from the middle to 456.
        play(time =>
        {
            InputManager.PressedKeys.Remove(XKeys.Right);
            if (time < 200)
                InputManager.PressedKeys.Add(XKeys.Right);
            return Keys.None;
        });

        float x = ((HitObjectManagerFruits)player.hitObjectManager).Catcher.X;
        Assert.True(x > 400);
        Assert.Equal(x, Player.currentScore.replay[Player.currentScore.replay.Count - 1].mouseX);
    }

    [Fact]
    public void AManiaPlaysReplayKeepsTheColumnsHeldAsBitsOfItsX()
    {
        load("mania", maniaMap);
        XKeys[] keys = { XKeys.D, XKeys.F, XKeys.J, XKeys.K };
        int[] times = { 600, 850, 1100, 1350 };

        play(time =>
        {
            for (int i = 0; i < 4; i++)
            {
                InputManager.PressedKeys.Remove(keys[i]);
                if (Math.Abs(time - times[i]) < 30)
                    InputManager.PressedKeys.Add(keys[i]);
            }
            return Keys.None;
        });

        // Each of the four notes was held in its own column, and a frame of the replay says so.
        for (int i = 0; i < 4; i++)
            Assert.Contains(Player.currentScore.replay, f => f.mouseX == 1 << i && Math.Abs(f.time - times[i]) < 40);
    }

    [Fact]
    public void RelaxStrikesEveryDrumHitWithNoKey()
    {
        load("taiko", taikoMap);
        ModManager.ModStatus = Mods.Relax;

        play(time => Keys.None);

        Assert.Equal(0, Player.currentScore.countMiss);
        Assert.True(Player.currentScore.count300 >= 4);   // the drum roll's ticks may add one
    }

    [Fact]
    public void TaikoMapFailsWithNoInput()
    {
        string many = taikoMap;
        for (int t = 3200; t < 5600; t += 150)
            many += "256,192," + t + ",1,0\n";
        load("taiko", many);

        play(time => Keys.None);

        Assert.True(Player.Failed);
        Assert.Equal(0, Player.currentScore.count300);
    }

    [Fact]
    public void TaikoDrumHitsGoByTimeAndTheWrongKeyIsAMiss()
    {
        load("taiko", taikoMap);
        HitObjectManager hom = new HitObjectManager(new HitFactoryTaiko());
        hom.LoadFile();
        Assert.IsType<HitCircleTaiko>(hom.hitObjects[0]);
        Assert.IsType<SliderTaiko>(hom.hitObjects[4]);

        IncreaseScoreType hitWith(Keys key, int time)
        {
            AudioEngine.Time = time;
            hom.Update();
            window.Key(key);
            InputManager.UpdateFrame();
            // Wherever the cursor is, the drum hit due now is the one struck.
            HitObject h = hom.FindCircleAt(500, 0, true);
            IncreaseScoreType result = h == null ? IncreaseScoreType.Ignore : hom.Hit(h);
            InputManager.UpdateFrame();
            return result;
        }

        // A don struck with a kat key, a kat with a don key: both misses.
        Assert.Equal(IncreaseScoreType.Miss, hitWith(Keys.X, 600));
        Assert.Equal(IncreaseScoreType.Miss, hitWith(Keys.C, 1100));
        // Right keys: a don with the third key, a kat with the fourth; nothing is due far from a hit's time.
        Assert.Equal(IncreaseScoreType.Hit300, hitWith(Keys.C, 1600));
        Assert.Equal(IncreaseScoreType.Ignore, hitWith(Keys.V, 1800));
        Assert.Equal(IncreaseScoreType.Hit100, hitWith(Keys.V, 2100 + HitObjectManager.hitWindow300 + 10));
    }

    [Fact]
    public void ManiaMapPlaysWithAutoplayToItsResultsWithAManiaScore()
    {
        load("mania", maniaMap);
        ModManager.ModStatus = Mods.Autoplay;

        play(time => Keys.None);

        Score score = Player.currentScore;
        Assert.Equal(FadeStates.Out, GameBase.FadeState);
        Assert.Equal(PlayModes.OsuMania, Player.Mode);
        Assert.IsType<ScoreMania>(score);
        Assert.True(score.pass);
        // Seven notes, every one pressed on time by the autoplay's keys: all 300g (the mode's 320).
        Assert.Equal(7, score.TotalHits);
        Assert.Equal(7, score.CountGeki);
        Assert.Equal(0, score.Count300);
        Assert.Equal(1, score.accuracy);
        Assert.Equal(Rankings.X, score.ranking);
        ScoreProcessorMania processor = Assert.IsType<ScoreProcessorMania>(score.Processor);
        Assert.Equal(800000, processor.AccuracyScore, 3);
        Assert.Equal(200000, processor.ComboScore, 3);
    }

    [Fact]
    public void HardRockNarrowsTheManiaJudgementWindows()
    {
        load("mania", maniaMap);
        ModManager.ModStatus = Mods.HardRock;
        XKeys[] keys = { XKeys.D, XKeys.F, XKeys.J, XKeys.K };
        int[] times = { 600, 850, 1100, 1350 };

        // Each note held from 70 ms late: a 200 at this OD, a 100 with its windows 1.4 times narrower (a slow frame
        // may make one later still, never a 200).
        play(time =>
        {
            for (int i = 0; i < 4; i++)
            {
                InputManager.PressedKeys.Remove(keys[i]);
                if (time - times[i] >= 70 && time - times[i] < 100)
                    InputManager.PressedKeys.Add(keys[i]);
            }
            return Keys.None;
        });

        Assert.Equal(0, Player.currentScore.CountKatu);
        Assert.InRange(Player.currentScore.Count100, 1, 4);
    }

    [Fact]
    public void ManiaMapFailsWithNoInput()
    {
        string many = maniaMap;
        for (int t = 3000; t < 6000; t += 100)
            many += (64 + t / 100 % 4 * 128) + ",192," + t + ",1,0\n";
        load("mania", many);

        play(time => Keys.None);

        Assert.True(Player.Failed);
        Assert.Equal(0, Player.currentScore.TotalSuccessfulHits);
    }

    [Fact]
    public void AManiaKeyPressedAndLetGoBetweenTwoFramesHitsItsNote()
    {
        load("mania", maniaMap);
        int[] times = { 600, 850, 1100, 1350 };
        Keys[] keys = { Keys.D, Keys.F, Keys.J, Keys.K };
        int next = 0;

        // Each key goes down and up before the frame that reads it.
        play(time => next < 4 && time >= times[next] ? keys[next++] : Keys.None);

        Assert.Equal(4, Player.currentScore.TotalSuccessfulHits);
    }

    [Fact]
    public void AHoldsColumnStaysLitWhileItIsHeldAndGoesDarkOnceItIsLetGoAndJudged()
    {
        load("mania", maniaMap);
        pSprite light = null;
        float heldAlpha = 0;

        // F held through the hold (1600 to 2400) and let go just after its end, which judges it.
        play(time =>
        {
            light ??= (pSprite)typeof(ColumnMania).GetField("light", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(((HitObjectManagerMania)player.hitObjectManager).ManiaStage.Columns[1]);
            light.Update();
            if (time > 1900 && time < 2300)
                heldAlpha = light.CurrentAlpha;
            InputManager.PressedKeys.Remove(XKeys.F);
            if (time >= 1600 && time < 2450)
                InputManager.PressedKeys.Add(XKeys.F);
            return Keys.None;
        });
        light.Update();

        Assert.Equal(0.6f, heldAlpha);
        Assert.Equal(0, light.CurrentAlpha);
    }

    [Fact]
    public void NotesGoToTheColumnUnderTheirXAndAHoldLetGoEarlyIsAFifty()
    {
        load("mania", maniaMap);
        HitObjectManagerMania hom = new HitObjectManagerMania(false);
        hom.LoadFile();
        Assert.Equal(new[] { 0, 1, 2, 3, 1, 0, 3 }, hom.hitObjects.ConvertAll(h => (int)((HitCircleMania)h).Column));
        // On a shown stage, the default skin's own note art is blank: a note is the placeholder bar.
        HitObjectManagerMania shown = new HitObjectManagerMania();
        shown.LoadFile();
        Assert.Same(GameBase.WhitePixel, ((HitCircleMania)shown.hitObjects[0]).s_note.Texture);
        HitCircleManiaLong hold = Assert.IsType<HitCircleManiaLong>(hom.hitObjects[4]);

        // Pressed 10 ms late and let go 200 ms before the end: a 50.
        hold.Pressed = true;
        hold.TimePress = 1610;
        hold.HitStart();
        hold.Pressed = false;
        hold.TimeRelease = 2200;
        Assert.Equal(IncreaseScoreType.Hit50, hold.Hit());

        // Held through the end: the larger of the two errors judges it; never pressed: a miss.
        HitCircleManiaLong held = new HitCircleManiaLong(hom, 1, 1600, 2400, 0) { Pressed = true, TimePress = 1600 + hom.HitWindow300 };
        held.HitStart();
        Assert.Equal(IncreaseScoreType.Hit300, held.Hit());
        HitCircleManiaLong missed = new HitCircleManiaLong(hom, 1, 1600, 2400, 0);
        Assert.Equal(IncreaseScoreType.MissHpOnly, missed.HitStart());
        Assert.Equal(IncreaseScoreType.Miss, missed.Hit());
    }

    [Fact]
    public void ManiaBarLinesCrossTheStageAndTheNotesFallInTheirColumns()
    {
        load("mania", maniaMap);
        HitObjectManagerMania shown = new HitObjectManagerMania();
        shown.LoadFile();
        SpriteManager notes = shown.ManiaStage.SpriteManagerNotes;
        float drawnLeft(pSprite s) => s.FieldToWindow(s.CurrentPosition - s.ViewOffsetIn(notes), true).X - s.OriginPosition.X * s.DrawScale.X;

        // Each bar line spans the stage's area; a note lies under its column.
        List<pSprite> bars = ((List<pSprite>)typeof(HitObjectManagerMania).GetField("barLines", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(shown)).FindAll(b => b.OriginType == OriginTypes.CentreLeft);
        Assert.NotEmpty(bars);
        osu.Graphics.Primitives.RectangleF area = notes.ViewRectangleScaled;
        foreach (pSprite bar in bars)
        {
            Assert.Equal(area.Left, drawnLeft(bar), 1);
            Assert.Equal(area.Width, bar.DrawWidth * bar.DrawScale.X, 1);
        }
        HitCircleMania note = (HitCircleMania)shown.hitObjects[1];
        Assert.Equal(note.Column.Left * GameBase.WindowRatio, drawnLeft(note.s_note), 1);
    }

    [Fact]
    public void ManiaStarRatingRisesWithTheClockRate()
    {
        load("mania", maniaMap);
        double stars(Mods mods)
        {
            using (var calculator = BeatmapManager.Current.CreateDifficultyCalculator(PlayModes.OsuMania))
                return calculator.GetDifficulty(mods, null, null);
        }

        Assert.True(stars(Mods.None) > 0);
        Assert.True(stars(Mods.DoubleTime) > stars(Mods.HalfTime));
    }
}
