using System;
using System.IO;
using System.Threading;
using osu;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.IPC;
using osu.ReplayRendering;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Replay;

/// <summary>
/// Replay rendering through the running game: an autoplay render plays the beatmap in the game's own loop
/// with the clock stepped a millisecond a tick, and the OpenGL dump writes its frames and audio to disk.
/// </summary>
[Collection("Client statics")]
public class ReplayRenderTests : IDisposable
{
    private const string map = "osu file format v14\n\n[General]\nAudioFilename: render.wav\nAudioLeadIn: 0\n\n" +
        "[Metadata]\nTitle:Render\nArtist:Someone\nCreator:Tester\nVersion:Normal\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,500,5,0\n250,200,800,1,0\n400,300,1100,1,0\n";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string oldConfig = ConfigManager.ConfigFilePath;
    private readonly GameBase oldGame = GameBase.Instance;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-render-" + Guid.NewGuid().ToString("N"));
    private readonly string temp = Path.Combine(osu.Constants.General.rendererDirectory, "Temp");

    public ReplayRenderTests()
    {
        string dir = Path.Combine(root, "Songs", "render");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "render.wav"), AudioTests.Wav(6));
        File.WriteAllText(Path.Combine(dir, "map.osu"), map);
        Environment.CurrentDirectory = root;
        ConfigManager.ConfigFilePath = Path.Combine(root, "osu!.test.cfg");
        File.WriteAllText(ConfigManager.ConfigFilePath, "sUsername = tester\n");
        if (Directory.Exists(temp))
            Directory.Delete(temp, true);
    }

    public void Dispose()
    {
        // The game's pipe server waits for one more client before it sees that it should stop.
        using (new IPCClient())
        {
        }
        GameBase.Instance = oldGame;
        GameBase.RunningGameMode?.Dispose();
        GameBase.RunningGameMode = null;
        GameBase.Mode = OsuModes.Unknown;
        GameBase.FadeState = FadeStates.Idle;
        ModManager.Reset();
        ConfigManager.sReplayRendererFramerate.Value = 60;
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        ConfigManager.ConfigFilePath = oldConfig;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
        if (Directory.Exists(osu.Constants.General.rendererDirectory))
            Directory.Delete(osu.Constants.General.rendererDirectory, true);
    }

    [Fact]
    public void AnAutoplayRenderWritesOneFrameForEachFrameLengthOfTheAudioItWrote()
    {
        GameBase game = new GameBase(null);
        bool asked = false;
        Action watch = null;
        watch = () =>
        {
            if (!asked && GameBase.Mode == OsuModes.Menu)
            {
                asked = true;
                ConfigManager.sReplayRendererFramerate.Value = 15;
                ReplayRenderController.BeginAutoplayRender(BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Render"), Mods.None);
            }
            else if (asked && !ReplayRenderController.IsRunningOrPending)
            {
                GameBase.ChangeMode(OsuModes.Exit);
                return;
            }

            GameBase.Scheduler.AddDelayed(watch, 100);
        };
        GameBase.Scheduler.Add(watch);
        using (new Timer(_ => GameBase.Scheduler.Add(() => GameBase.ChangeMode(OsuModes.Exit)), null, 180000, Timeout.Infinite))
            game.Run();

        Assert.True(asked);
        Assert.False(ReplayRenderController.IsRunningOrPending);
        Assert.False(GameBase.RenderingMode);

        FileInfo video = new FileInfo(Path.Combine(temp, "OpenGL.video"));
        FileInfo audio = new FileInfo(Path.Combine(temp, "OpenGL.wav"));
        int frameBytes = GameBase.WindowWidth * GameBase.WindowHeight * 4;
        Assert.Equal(0, video.Length % frameBytes);
        long frames = video.Length / frameBytes;
        long milliseconds = (audio.Length - 44) / 4 * 1000 / 44100;

        // The render ran from the loaded player to a second past the last judgement, at 15 frames a second.
        Assert.InRange(milliseconds, 1500, 6000);
        Assert.InRange(frames, milliseconds * 15 / 1000 - 1, milliseconds * 15 / 1000 + 1);
    }
}
