using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using osu;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.IPC;
using osu.ReplayRendering;
using osu_common;
using osu_common.Bancho.Objects;
using Xunit;

namespace RetroGecko.Tests.Client.Replay;

/// <summary>
/// Replay rendering through the running game: an autoplay render plays the beatmap in the game's own loop
/// with the clock stepped a millisecond a tick, and the OpenGL dump writes its frames and audio to disk. The knockout
/// dialog lists the map's local replays, analyses them, and renders them drawn at once, knocking a player out at their first miss.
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
    private readonly string analysis = Path.Combine(osu.Constants.General.exeDirectory, "Analysis");

    public ReplayRenderTests()
    {
        string dir = Path.Combine(root, "Songs", "render");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "render.wav"), AudioTests.Wav(6));
        File.WriteAllText(Path.Combine(dir, "map.osu"), map);
        Environment.CurrentDirectory = root;
        ConfigManager.ConfigFilePath = Path.Combine(root, "osu!.test.cfg");
        File.WriteAllText(ConfigManager.ConfigFilePath, "sUsername = tester\nsFpsCounter = True\n");
        foreach (string folder in new[] { temp, analysis })
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
    }

    public void Dispose()
    {
        GameBase.Instance = oldGame;
        GameBase.RunningGameMode?.Dispose();
        GameBase.RunningGameMode = null;
        GameBase.Mode = OsuModes.Unknown;
        GameBase.FadeState = FadeStates.Idle;
        ModManager.Reset();
        ConfigManager.sReplayRendererFramerate.Value = 60;
        ConfigManager.sFpsCounter.Value = false;
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        ConfigManager.ConfigFilePath = oldConfig;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
        foreach (string folder in new[] { osu.Constants.General.rendererDirectory, analysis })
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        // The game's pipe server waits for one more client before it sees that it should stop.
        using (new IPCClient())
        {
        }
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
        // the frame counter saved on is shown from the start and counts the frames
        Assert.Contains(GameBase.fpsDisplay, GameBase.spriteManagerOverlay.SpriteList);
        Assert.EndsWith(" fps", GameBase.fpsDisplay.Text);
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

    /// <summary>
    /// A replay of the map: the hitter clicks each circle at its time, the misser rests in a corner.
    /// </summary>
    private static Score replay(Beatmap beatmap, string name, bool hits, int minute)
    {
        Score score = new Score(beatmap.BeatmapChecksum, name, 1000, 3) { playMode = PlayModes.Osu, date = new DateTime(2026, 1, 1, 0, minute, 0) };
        score.replay.Add(new bReplayFrame(0, 256, 192, pButtonState.None));
        foreach (int[] o in new[] { new[] { 100, 100, 500 }, new[] { 250, 200, 800 }, new[] { 400, 300, 1100 } })
        {
            score.replay.Add(new bReplayFrame(o[2] - 60, hits ? o[0] : 0, hits ? o[1] : 0, pButtonState.None));
            score.replay.Add(new bReplayFrame(o[2], hits ? o[0] : 0, hits ? o[1] : 0, hits ? pButtonState.Left1 : pButtonState.None));
            score.replay.Add(new bReplayFrame(o[2] + 40, hits ? o[0] : 0, hits ? o[1] : 0, pButtonState.None));
        }
        return score;
    }

    private static void click(pDialog dialog, string option)
    {
        // An option is a clickable box with its text centred on it, 25 units high.
        List<pSprite> sprites = dialog.spriteManager.SpriteList;
        pSprite text = sprites.First(s => s is pText t && t.Text == option);
        sprites.First(s => s.IsClickable && Math.Abs(s.CurrentPosition.Y + 12.5f - text.CurrentPosition.Y) < 1).Click(false);
    }

    private static pScrollableArea list(KnockoutReplayDialog dialog) =>
        (pScrollableArea)typeof(KnockoutReplayDialog).GetField("scrollableArea", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);

    private static List<string> listed(KnockoutReplayDialog dialog) =>
        list(dialog).SpriteManager.SpriteList.OfType<pText>().Select(t => t.Text).Where(t => t.Contains(" - ")).ToList();

    [Fact]
    public void AKnockoutOfTwoReplaysRendersFramesAndKnocksOutThePlayerWhoMisses()
    {
        GameBase game = new GameBase(null);
        Beatmap beatmap = null;
        List<string> before = null, after = null;
        HashSet<string> dead = new HashSet<string>(), alive = new HashSet<string>();
        int step = 0;
        Action watch = null;
        watch = () =>
        {
            if (step == 0 && GameBase.Mode == OsuModes.Menu)
            {
                step = 1;
                ConfigManager.sReplayRendererFramerate.Value = 15;
                beatmap = BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Render");
                ScoreManager.ExportReplay(replay(beatmap, "hitter", true, 1), false);
                ScoreManager.ExportReplay(replay(beatmap, "misser", false, 2), false);
                Score other = replay(beatmap, "elsewhere", true, 3);
                other.fileChecksum = "another map";
                ScoreManager.ExportReplay(other, false);

                KnockoutReplayDialog dialog = new KnockoutReplayDialog(beatmap);
                dialog.Display();
                before = listed(dialog);
                click(dialog, "Analyze missing");
            }
            else if (step == 1 && GameBase.ActiveDialog is KnockoutReplayDialog analysed && !ReplayRenderController.IsRunningOrPending)
            {
                step = 2;
                after = listed(analysed);
                click(analysed, "Start render");
            }
            else if (step == 2 && GameBase.knockoutManager != null)
            {
                foreach (KnockoutPlayer player in GameBase.knockoutManager.Players)
                    (player.Dead ? dead : alive).Add(player.PlayerName);
            }
            else if (step == 2 && dead.Count + alive.Count > 0 && !ReplayRenderController.IsRunningOrPending)
            {
                GameBase.ChangeMode(OsuModes.Exit);
                return;
            }

            GameBase.Scheduler.AddDelayed(watch, 50);
        };
        GameBase.Scheduler.Add(watch);
        using (new Timer(_ => GameBase.Scheduler.Add(() => GameBase.ChangeMode(OsuModes.Exit)), null, 240000, Timeout.Infinite))
            game.Run();

        // Only this map's replays are listed, without analysis until it has run.
        Assert.Equal(new[] { "hitter", "misser" }, before.Select(t => t.Split(' ')[0]).OrderBy(t => t));
        Assert.All(before, t => Assert.EndsWith("(no analysis)", t));
        Assert.Equal(new[] { "hitter", "misser" }, after.Select(t => t.Split(' ')[0]).OrderBy(t => t));
        Assert.All(after, t => Assert.DoesNotContain("(no analysis)", t));

        Assert.Contains("misser", dead);
        Assert.Contains("hitter", alive);
        Assert.DoesNotContain("hitter", dead);

        FileInfo video = new FileInfo(Path.Combine(temp, "OpenGL.video"));
        int frameBytes = GameBase.WindowWidth * GameBase.WindowHeight * 4;
        Assert.True(video.Length >= frameBytes * 10);
        Assert.Equal(0, video.Length % frameBytes);
    }
}
