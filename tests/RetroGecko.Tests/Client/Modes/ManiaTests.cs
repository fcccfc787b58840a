using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects.Mania;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Scoring.Processors;
using osu.Graphics.Sprites;
using osu.Input;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Modes;

/// <summary>
/// The key mode: a 4-key map through the player with Autoplay to its results with a mania score, the same
/// map failed with no input, the judgement of holds, and its star rating.
/// </summary>
[Collection("Client statics")]
public class ManiaTests : IDisposable
{
    // One note in each of the four columns, then a hold in the second and a chord of the outer two.
    private const string maniaMap = "osu file format v14\n\n[General]\nAudioFilename: audio.wav\nAudioLeadIn: 0\nMode: 3\n\n" +
        "[Metadata]\nTitle:Keys\nArtist:Someone\nCreator:Tester\nVersion:4K\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n" +
        "[HitObjects]\n64,192,600,1,0\n192,192,850,1,0\n320,192,1100,1,0\n448,192,1350,1,0\n" +
        "192,192,1600,128,0,2400:0:0:0:0:\n64,192,2600,1,0\n448,192,2600,1,0\n";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-mania-" + Guid.NewGuid().ToString("N"));
    private readonly Form window = new Form();
    private Player player;

    public ManiaTests()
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
        InputManager.PressedKeys.Clear();
        AudioEngine.FreeMusic();
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        window.Dispose();
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private static void load(string map)
    {
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "mania");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "audio.wav"), AudioTests.Wav(6));
        File.WriteAllText(Path.Combine(dir, "map.osu"), map);
        BeatmapManager.ProcessBeatmaps();
        BeatmapManager.Current = Assert.Single(BeatmapManager.BeatmapAvailable);
    }

    /// <summary>
    /// Starts the player on the current map and runs frames as the game loop does until it asks for another
    /// screen.
    /// </summary>
    private void play()
    {
        player = new Player(GameBase.Instance);
        player.Initialize();
        GameBase.FadeState = FadeStates.Idle;
        DateTime until = DateTime.Now.AddMilliseconds(15000);
        while (GameBase.FadeState != FadeStates.Out && DateTime.Now < until)
        {
            AudioEngine.Update();
            InputManager.UpdateFrame();
            player.Update(new GameTime());
            GameBase.Scheduler.Update();
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void ManiaMapPlaysWithAutoplayToItsResultsWithAManiaScore()
    {
        load(maniaMap);
        ModManager.ModStatus = Mods.Autoplay;

        play();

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
    public void ManiaMapFailsWithNoInput()
    {
        string many = maniaMap;
        for (int t = 3000; t < 6000; t += 100)
            many += (64 + t / 100 % 4 * 128) + ",192," + t + ",1,0\n";
        load(many);

        play();

        Assert.True(Player.Failed);
        Assert.Equal(0, Player.currentScore.TotalSuccessfulHits);
    }

    [Fact]
    public void NotesGoToTheColumnUnderTheirXAndAHoldLetGoEarlyIsAFifty()
    {
        load(maniaMap);
        HitObjectManagerMania hom = new HitObjectManagerMania(false);
        hom.LoadFile();
        Assert.Equal(new[] { 0, 1, 2, 3, 1, 0, 3 }, hom.hitObjects.ConvertAll(h => (int)((HitCircleMania)h).Column));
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
    public void ManiaStarRatingRisesWithTheClockRate()
    {
        load(maniaMap);
        double stars(Mods mods)
        {
            using (var calculator = BeatmapManager.Current.CreateDifficultyCalculator(PlayModes.OsuMania))
                return calculator.GetDifficulty(mods, null, null);
        }

        Assert.True(stars(Mods.None) > 0);
        Assert.True(stars(Mods.DoubleTime) > stars(Mods.HalfTime));
    }
}
