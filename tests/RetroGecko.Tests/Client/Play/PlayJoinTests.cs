using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets.Catch;
using osu.GameModes.Play.Rulesets.Osu;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics.Sprites;
using osu.Input;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// The player joined to its ruleset: the realtime pp counter reads the play's combo through the ruleset's
/// counter, and a beatmap of a mode of its own plays in that mode without changing the mode the user chose.
/// </summary>
[Collection("Client statics")]
public class PlayJoinTests : IDisposable
{
    private const string map = "osu file format v14\n\n[General]\nAudioFilename: join.wav\nAudioLeadIn: 0\n\n" +
        "[Metadata]\nTitle:Join\nArtist:Someone\nCreator:Tester\nVersion:Normal\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,600,5,0\n250,200,900,1,0\n400,300,1200,1,0\n";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-join-" + Guid.NewGuid().ToString("N"));
    private readonly Form window = new Form();
    private Player player;

    public PlayJoinTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "join");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "join.wav"), AudioTests.Wav(4));
        File.WriteAllText(Path.Combine(dir, "map.osu"), map);
        BeatmapManager.ProcessBeatmaps();
        BeatmapManager.Current = BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Join");

        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.spriteManager ??= new SpriteManager();
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        GameBase.graphics ??= (GraphicsDeviceManager)GameBase.Instance.Services.GetService(typeof(IGraphicsDeviceManager));
        InputManager.Initialize(window);
        InputManager.HandleInput = true;
        InputManager.ReplayMode = false;
        GameBase.Mode = OsuModes.Play;
        GameBase.FadeState = FadeStates.Idle;
        GameBase.Scheduler.Update();
        AudioEngine.Update();
        AudioEngine.SetPlaybackRate(1);
    }

    public void Dispose()
    {
        player?.Dispose();
        GameBase.Scheduler.Update();
        GameBase.FadeState = FadeStates.Idle;
        GameBase.Mode = OsuModes.Unknown;
        ConfigManager.sPPCounter = false;
        Player.Mode = PlayModes.Osu;
        ModManager.Reset();
        InputManager.ReplayMode = false;
        AudioEngine.FreeMusic();
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        window.Dispose();
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private void start()
    {
        player = new Player(GameBase.Instance);
        player.Initialize();
        GameBase.FadeState = FadeStates.Idle;
    }

    [Fact]
    public void TheRealtimePpCounterGivesPpDuringAPlay()
    {
        ConfigManager.sPPCounter = true;
        ModManager.ModStatus = Mods.Autoplay;
        start();

        DateTime until = DateTime.Now.AddSeconds(10);
        while (GameBase.FadeState != FadeStates.Out && DateTime.Now < until)
        {
            AudioEngine.Update();
            InputManager.UpdateFrame();
            player.Update(new GameTime());
            GameBase.Scheduler.Update();
            Thread.Sleep(5);
        }

        Assert.True(Player.currentScore.pass);
        Assert.True(PPCounter.LivePP.CurrentPP > 0);
    }

    [Fact]
    public void AMapOfItsOwnModePlaysInItAndAStandardMapAfterItPlaysInTheChosenMode()
    {
        BeatmapManager.Current.PlayMode = PlayModes.CatchTheBeat;
        start();
        Assert.IsType<RulesetFruits>(player.Ruleset);
        Assert.Equal(PlayModes.CatchTheBeat, Player.Mode);
        player.Dispose();

        BeatmapManager.Current.PlayMode = PlayModes.Osu;
        start();
        Assert.IsType<RulesetOsu>(player.Ruleset);
        Assert.Equal(PlayModes.Osu, Player.Mode);
    }
}
