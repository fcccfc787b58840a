using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using osu;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.GameplayElements.Scoring;
using osu.Graphics.Sprites;
using osu.Input;
using osu_common;
using osu_common.Bancho.Objects;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// The player as a user meets it: the Autoplay mod plays the beatmap to its results, Escape pauses and the
/// pause menu's back button leaves for song select, and a replay's frames drive the cursor and buttons.
/// </summary>
[Collection("Client statics")]
public partial class PlayerTests : IDisposable
{
    private sealed class Window : Form
    {
        internal void Key(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
            OnKeyUp(new KeyEventArgs(key));
        }

        internal void Mouse(int x, int y, bool down)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            OnMouseMove(e);
            if (down)
                OnMouseDown(e);
            else
                OnMouseUp(e);
        }

        internal void Move(int x, int y) => OnMouseMove(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    // Three circles in one combo, a slider with one tick, and a circle starting a new combo; its file knows no online id (BeatmapID:0).
    private const string map = "osu file format v14\n\n[General]\nAudioFilename: audio.wav\nAudioLeadIn: 0\n\n" +
        "[Metadata]\nTitle:Auto\nArtist:Someone\nCreator:Tester\nVersion:Normal\nBeatmapID:0\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:2\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n" +
        "[HitObjects]\n100,100,600,5,0\n200,100,900,1,0\n300,100,1200,1,0\n100,250,1500,6,0,L|300:250,1,200\n400,300,2500,5,0\n";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-player-" + Guid.NewGuid().ToString("N"));
    private readonly Window window = new Window();
    private Player player;

    public PlayerTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "auto");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "audio.wav"), AudioTests.Wav(6));
        File.WriteAllText(Path.Combine(dir, "map.osu"), map);
        BeatmapManager.ProcessBeatmaps();
        BeatmapManager.Current = BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Auto");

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
        // A track another screen left loaded under the same file name would be kept by the player.
        AudioEngine.FreeMusic();
        AudioEngine.Update();
        AudioEngine.SetPlaybackRate(1);
    }

    public void Dispose()
    {
        player?.Dispose();
        osu.Online.StreamingManager.Reset();
        GameBase.Scheduler.Update();
        GameBase.FadeState = FadeStates.Idle;
        GameBase.Mode = OsuModes.Unknown;
        ModManager.Reset();
        InputManager.ReplayMode = InputManager.ReplayStreaming = false;
        InputManager.ReplayStreamingStart = 0;
        InputManager.ReplayScore = null;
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

    /// <summary>
    /// Runs frames as the game loop does until the player asks for another screen.
    /// </summary>
    private void playUntilModeChange(int timeoutMs, Action eachFrame = null)
    {
        DateTime until = DateTime.Now.AddMilliseconds(timeoutMs);
        while (GameBase.FadeState != FadeStates.Out && DateTime.Now < until)
        {
            AudioEngine.Update();
            eachFrame?.Invoke();
            InputManager.UpdateFrame();
            player.Update(new GameTime());
            GameBase.Scheduler.Update();
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void AutoplayPlaysTheBeatmapToItsResultsWithAFullComboAndAnSS()
    {
        ModManager.ModStatus = Mods.Autoplay;
        start();

        playUntilModeChange(15000);

        Score score = Player.currentScore;
        Assert.Equal(FadeStates.Out, GameBase.FadeState);
        Assert.True(score.pass);
        Assert.Same(score, InputManager.ReplayScore);
        Assert.Equal(@"osu!", score.playerName);
        Assert.Equal(5, score.count300);
        Assert.Equal(0, score.count100 + score.count50 + score.countMiss);
        // Five objects, the slider's head, tick and end: every one kept the combo.
        Assert.Equal(8, score.maxCombo);
        Assert.Equal(1f, score.accuracy);
        Assert.Equal(Rankings.X, score.ranking);
    }

    [Fact]
    public void WithRelaxTheCursorAloneFollowsSlidersWithNoButtonHeld()
    {
        ModManager.ModStatus = Mods.Relax;
        start();

        playUntilModeChange(15000, () =>
        {
            HitObject h = player.hitObjectManager.hitObjects.Find(o => !o.IsHit);
            Vector2 at = GameBase.GamefieldToDisplay(h is Slider s ? s.PositionAtTime(AudioEngine.Time) : h?.Position ?? Vector2.Zero);
            window.Move((int)at.X, (int)at.Y);
        });

        // The slider's head, tick and end were followed, no button ever pressed: five 300s.
        Assert.Equal(5, Player.currentScore.count300);
    }

    [Fact]
    public void WithAutoChatHideTheConsoleHidesWhileTheObjectsCome()
    {
        if (typeof(osu.Online.Social.ChatEngine).GetField("input", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) == null)
            osu.Online.Social.ChatEngine.Initialize();
        var console = (List<pSprite>)typeof(osu.Online.Social.ChatEngine).GetField("consoleSprites", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        ConfigManager.sAutoChatHide = true;
        osu.Online.Social.ChatEngine.IsVisible = true;
        ModManager.ModStatus = Mods.Autoplay;
        start();
        try
        {
            osu.Online.Social.ChatEngine.Update();
            Assert.True(AudioEngine.Time < 600);
            Assert.NotEmpty(console); // before the first circle (600 ms)

            DateTime until = DateTime.Now.AddSeconds(10);
            while (AudioEngine.Time < 700 && DateTime.Now < until)
            {
                AudioEngine.Update();
                player.Update(new GameTime());
                Thread.Sleep(5);
            }
            osu.Online.Social.ChatEngine.Update();
            Assert.Empty(console);
        }
        finally
        {
            ConfigManager.sAutoChatHide = false;
            osu.Online.Social.ChatEngine.IsVisible = false;
            osu.Online.Social.ChatEngine.Update();
        }
    }

    [Fact]
    public void TheProgressBarChosenInTheOptionsFollowsTheSongFromTheFirstObjectToTheLast()
    {
        osu.Configuration.ConfigManager.sProgressBarType = osu.GameModes.Play.Components.ProgressBarTypes.TopRight;
        ModManager.ModStatus = Mods.Autoplay;
        start();
        object bar = typeof(Player).GetField("progressBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        pSprite fill = (pSprite)bar.GetType().GetField("progressBarForeground", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar);

        DateTime until = DateTime.Now.AddSeconds(10);
        while (AudioEngine.Time < 1500 && DateTime.Now < until)
        {
            AudioEngine.Update();
            player.Update(new GameTime());
            Thread.Sleep(5);
        }
        player.Update(new GameTime());

        // The first circle is at 600 ms and the last object at 2500 ms; the bar is 170 long.
        Assert.Equal(MathHelper.Clamp((AudioEngine.Time - 600) / 1900f, 0, 1) * 170, fill.VectorScale.X, 1);
        Assert.InRange(fill.VectorScale.X, 60, 169);
        osu.Configuration.ConfigManager.sProgressBarType = osu.GameModes.Play.Components.ProgressBarTypes.Pie;
    }

    [Fact]
    public void ThePieOfAMapWithOneObjectStaysWithinOneTurn()
    {
        // the first object is the last: a map with no length, whose pie was drawn to an endless angle
        File.WriteAllText(Path.Combine(BeatmapManager.SongsDirectory, "auto", "one.osu"), map.Replace("Version:Normal", "Version:One")
            .Substring(0, map.IndexOf("[HitObjects]\n") + 13) + "256,192,600,1,0\n");
        BeatmapManager.ProcessBeatmaps();
        BeatmapManager.Current = BeatmapManager.BeatmapAvailable.Find(b => b.Version == "One");
        start();
        object pie = typeof(Player).GetField("progressBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);

        for (int i = 0; i < 3; i++)
        {
            player.Update(new GameTime());
            float value = (float)pie.GetType().GetField("value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pie);
            Assert.InRange(value, -1, 1);
            AudioEngine.Time += 1000;
        }
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(300, 1)]
    public void TheUniversalOffsetMovesThePlayAgainstTheSong(int offset, int greats)
    {
        // A click 300 ms into the song falls on the first circle (at 600) only when the offset adds 300 ms.
        ConfigManager.sOffset = offset;
        try
        {
            start();
            DateTime until = DateTime.Now.AddSeconds(10);
            while (AudioEngine.AudioTrack.Position < 300 && DateTime.Now < until)
            {
                AudioEngine.Update();
                InputManager.UpdateFrame();
                player.Update(new GameTime());
                Thread.Sleep(2);
            }
            Vector2 at = GameBase.GamefieldToDisplay(new Vector2(100, 100));
            window.Mouse((int)at.X, (int)at.Y, true);
            InputManager.UpdateFrame();
            player.Update(new GameTime());

            Assert.Equal(greats, Player.currentScore.count300);
        }
        finally
        {
            ConfigManager.sOffset = 0;
            window.Mouse(0, 0, false);
            InputManager.UpdateFrame();
        }
    }

    [Fact]
    public void AStarRatingRunInTheBackgroundLeavesThePlaysCircleSizeAndHitWindows()
    {
        File.WriteAllText(Path.Combine(BeatmapManager.SongsDirectory, "auto", "hard.osu"), map.Replace("Version:Normal", "Version:Hard")
            .Replace("CircleSize:4", "CircleSize:7").Replace("OverallDifficulty:2", "OverallDifficulty:9"));
        BeatmapManager.ProcessBeatmaps();
        Beatmap hard = BeatmapManager.BeatmapAvailable.Find(b => b.Version == "Hard");
        BeatmapManager.Current = BeatmapManager.BeatmapAvailable.Find(b => b.Version == "Normal");
        start();
        float radius = HitObjectManager.HitObjectRadius;
        int window = HitObjectManager.hitWindow300;

        Thread job = new Thread(() => osu.Jobs.DifficultyCalculator.CalculateDifficulty(hard, PlayModes.Osu, Mods.HardRock));
        job.Start();
        job.Join();

        Assert.Equal(new object[] { radius, window }, new object[] { HitObjectManager.HitObjectRadius, HitObjectManager.hitWindow300 });
    }

    [Fact]
    public void StandardCirclesAndSlidersTakeTheSkinsComboColoursAndManiaLeavesThemAlone()
    {
        string skin = Path.Combine(root, "Skins", "Combo");
        Directory.CreateDirectory(skin);
        File.WriteAllText(Path.Combine(skin, "skin.ini"), "[Colours]\nCombo1: 255,0,0\nCombo2: 0,0,255\n");
        ConfigManager.sSkin = "Combo";
        osu.Graphics.Skinning.SkinManager.LoadSkin(true);
        try
        {
            start();
            List<HitObject> objects = player.hitObjectManager.hitObjects;
            Color tint(pSprite p) => new Color(p.CurrentColour.R, p.CurrentColour.G, p.CurrentColour.B);
            // The first combo's three circles are red; the slider starts the second combo, blue, head and body.
            Assert.All(objects.GetRange(0, 3), h => Assert.Equal(Color.Red, tint(((HitCircleOsu)h).SpriteHitCircle)));
            SliderOsu slider = (SliderOsu)objects[3];
            Assert.Equal(Color.Blue, tint(((HitCircleOsu)slider.sliderStartCircle).SpriteHitCircle));
            Assert.Equal(Color.Blue, HitObjectManager.ComboColours[slider.ComboColourIndex]);

            // The key mode takes no combo colours: its load leaves them as they were.
            HitObjectManager.ComboColours.Clear();
            File.WriteAllText(Path.Combine(BeatmapManager.SongsDirectory, "auto", "keys.osu"), map.Replace("AudioLeadIn: 0\n", "AudioLeadIn: 0\nMode: 3\n"));
            new HitObjectManagerMania(false) { Beatmap = new Beatmap { ContainingFolder = Path.Combine(BeatmapManager.SongsDirectory, "auto"), Filename = "keys.osu" } }.LoadFile();
            Assert.Empty(HitObjectManager.ComboColours);
        }
        finally
        {
            ConfigManager.sSkin = "Default";
            osu.Graphics.Skinning.SkinManager.LoadSkin(true);
        }
    }

    [Fact]
    public void ThePlaysScoreEndsInsideTheWindowAndItsComboKeepsTheOriginThatLiftsItIntoTheWindow()
    {
        start();
        pSprite sprite(string name) => (pSprite)typeof(Player).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        pSprite score = sprite("s_score"), combo = sprite("s_hitCombo");

        // The sprites render their text as the game's sprite managers update them.
        score.Update();
        combo.Update();

        Assert.InRange(score.FieldToWindow(score.CurrentPosition, false).X + score.DrawWidth * score.DrawScale.X, 0, GameBase.WindowWidth);
        Assert.Equal(new Vector2(0, GameBase.HitCircleFont.LineSpacing - 20), combo.OriginPosition);
    }

    [Fact]
    public void TheSkipButtonFadesOutOnceTheSkipIsTaken()
    {
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "auto");
        File.WriteAllBytes(Path.Combine(dir, "audio.wav"), AudioTests.Wav(10));
        File.WriteAllText(Path.Combine(dir, "map.osu"), map.Substring(0, map.IndexOf("[HitObjects]")) + "[HitObjects]\n400,300,8000,5,0\n");
        start();
        pSprite skip = (pSprite)typeof(Player).GetField("skip", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(player);

        // Frames as the game runs them: the player's update, then its sprites' at the same song time.
        window.Key(Keys.Space);
        for (DateTime until = DateTime.Now.AddSeconds(1); DateTime.Now < until; Thread.Sleep(5))
        {
            AudioEngine.Update();
            InputManager.UpdateFrame();
            player.Update(new GameTime());
            skip.Update();
        }

        Assert.True(AudioEngine.Time > 5000);
        Assert.Equal(0, skip.CurrentAlpha);
    }

    [Fact]
    public void DownAndUpStepTheOverallVolumeByFiveFromItself()
    {
        int universal = AudioEngine.VolumeUniversal, music = AudioEngine.VolumeMusicRaw;
        // The game's volume metre takes the same keys on any screen that leaves them.
        osu.GameModes.Play.Components.VolumeMetre metre = new osu.GameModes.Play.Components.VolumeMetre(GameBase.spriteManagerOverlay);
        start();
        try
        {
            AudioEngine.SetVolumeUniversal(50);
            AudioEngine.VolumeMusicRaw = 80;
            window.Key(Keys.Down);
            InputManager.UpdateFrame();
            Assert.Equal(45, AudioEngine.VolumeUniversal);
            window.Key(Keys.Up);
            InputManager.UpdateFrame();
            Assert.Equal(50, AudioEngine.VolumeUniversal);
        }
        finally
        {
            metre.Dispose();
            AudioEngine.SetVolumeUniversal(universal);
            AudioEngine.VolumeMusicRaw = music;
        }
    }

    [Fact]
    public void EscapePausesAndThePauseMenusBackButtonLeavesForSongSelect()
    {
        start();
        window.Key(Keys.Escape);
        InputManager.UpdateFrame();
        Assert.True(Player.Paused);

        // The back button sits at 320,360 of the 640x480 field.
        SpriteManager pauseLayer = (SpriteManager)typeof(Player).GetField("spriteManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        GameBase.Time += 1000;
        pauseLayer.Update();
        window.Mouse((int)(320 * GameBase.WindowRatio), (int)(360 * GameBase.WindowRatio), true);
        InputManager.UpdateFrame();
        pauseLayer.Update();
        window.Mouse(0, 0, false);
        InputManager.UpdateFrame();
        GameBase.Scheduler.Update();

        Assert.Equal(FadeStates.Out, GameBase.FadeState);
        Assert.Equal(GameStates.SelectPlay, pendingMode());
    }

    [Fact]
    public void AFailedPlayShowsTheFailMenuWhoseRetryButtonTakesAClickAnywhereOnIt()
    {
        // Nothing is pressed: the play fails, slows down and opens the fail menu.
        start();
        DateTime until = DateTime.Now.AddSeconds(15);
        while (!Player.Paused && DateTime.Now < until)
        {
            AudioEngine.Update();
            InputManager.UpdateFrame();
            player.Update(new GameTime());
            Thread.Sleep(5);
        }
        Assert.True(Player.Failed && Player.Paused);

        // The retry button (missing art) lies 300x80 about 320,250; it is pressed near its right end.
        SpriteManager pauseLayer = (SpriteManager)typeof(Player).GetField("spriteManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        GameBase.Time += 1000;
        pauseLayer.Update();
        window.Mouse((int)(450 * GameBase.WindowRatio), (int)(270 * GameBase.WindowRatio), true);
        InputManager.UpdateFrame();
        pauseLayer.Update();
        window.Mouse(0, 0, false);
        InputManager.UpdateFrame();
        GameBase.Scheduler.Update();
        Assert.Equal(GameStates.Play, pendingMode());

        // The game builds the next player before the failed one goes.
        new Player(GameBase.Instance);
        player.Dispose();
        player = null;
    }

    private static GameStates pendingMode()
    {
        OsuModes mode = (OsuModes)typeof(GameBase).GetField("pendingMode", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return (GameStates)Enum.Parse(typeof(GameStates), mode.ToString());
    }

    [Fact]
    public void AReplayPressShorterThanAFrameStillClicksWhereItWasMadeAndHoldsForThatFrame()
    {
        List<string> clicks = new List<string>();
        EventHandler click = (s, e) => clicks.Add(GameBase.DisplayToGamefield(InputManager.CursorPosition).ToString());
        MouseManager.OnClick += click;
        try
        {
            InputManager.ReplayMode = true;
            InputManager.ReplayScore = new Score("x", "y", 0, 0);
            InputManager.ReplayScore.replay = new List<bReplayFrame>
            {
                new bReplayFrame(-100000, 0, 0, pButtonState.None),
                new bReplayFrame(AudioEngine.Time + 1, 100, 100, pButtonState.Left1),
                new bReplayFrame(AudioEngine.Time + 2, 100, 100, pButtonState.None),
                new bReplayFrame(AudioEngine.Time + 100000, 300, 100, pButtonState.None)
            };
            InputManager.ReplayFrame = 0;
            AudioEngine.Time += 10;

            InputManager.UpdateFrame();
            Assert.Single(clicks);
            Vector2 at = GameBase.DisplayToGamefield(InputManager.CursorPosition);
            Assert.InRange(at.X, 99, 101);
            Assert.Equal(ButtonState.Pressed, InputManager.leftButton);

            InputManager.UpdateFrame();
            Assert.Equal(ButtonState.Released, InputManager.leftButton);
            Assert.Single(clicks);
        }
        finally
        {
            MouseManager.OnClick -= click;
        }
    }

    [Fact]
    public void AReplayKeptWithHiddenAndHardRockShowsNoApproachCirclesFadesTheCirclesBeforeTheirTimeAndShrinksThem()
    {
        float alphaBefore(HitCircleOsu c)
        {
            AudioEngine.Time = c.StartTime - 100;
            c.SpriteHitCircle.Update();
            return c.SpriteHitCircle.CurrentAlpha;
        }

        start();
        HitCircleOsu plain = (HitCircleOsu)player.hitObjectManager.hitObjects[0];
        Assert.Contains(plain.SpriteApproachCircle, plain.Sprites);
        Assert.Equal(1, alphaBefore(plain));
        float radius = HitObjectManager.HitObjectRadius;
        player.Dispose();

        // The mods chosen now are none; the replay's are what count.
        GameBase.content ??= new Microsoft.Xna.Framework.Content.ResourceContentManager(GameBase.Instance.Services, osu.Resource1.ResourceManager);
        InputManager.ReplayMode = true;
        InputManager.ReplayScore = new Score("x", "y", 0, 0) { enabledMods = Mods.Hidden | Mods.HardRock };
        InputManager.ReplayScore.replay = new List<bReplayFrame> { new bReplayFrame(0, 0, 0, pButtonState.None) };
        start();
        HitCircleOsu circle = (HitCircleOsu)player.hitObjectManager.hitObjects[0];
        HitCircleOsu head = (HitCircleOsu)((SliderOsu)player.hitObjectManager.hitObjects[3]).sliderStartCircle;
        Assert.All(new[] { circle, head }, c => Assert.DoesNotContain(c.SpriteApproachCircle, c.Sprites));
        Assert.Equal(0, alphaBefore(circle));
        Assert.Equal(0, alphaBefore(head));
        Assert.True(HitObjectManager.HitObjectRadius < radius);
    }

    [Fact]
    public void APassedPlayIsSubmittedAndSongSelectsOnlineRankingListsItAfterARestart()
    {
        string data = Path.Combine(root, "web");
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "beatmaps.txt"), BeatmapManager.Current.BeatmapChecksum + "|501|50|1\n");
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string host = ConfigManager.sWebHost;
        ConfigManager.sWebHost = "http://127.0.0.1:" + port;
        GameBase.User.Name = "player";
        List<Score> onlineScores(Beatmap beatmap)
        {
            bool got = false;
            beatmap.OnGotOnlineScores += _ => got = true;
            beatmap.GetOnlineScores();
            for (int i = 0; i < 500 && !got; i++)
            {
                Thread.Sleep(10);
                GameBase.Scheduler.Update();
            }
            return beatmap.OnlineScores;
        }
        try
        {
            using WebServer.Server server = new WebServer.Server(port, data);
            server.Start();
            // Song select's online ranking finds the map ranked, with no scores yet.
            Assert.Empty(onlineScores(BeatmapManager.Current));
            Assert.Equal(SubmissionStatus.Ranked, BeatmapManager.Current.submissionStatus);

            // The player clicks each circle and the slider's head at its time and follows the slider's ball.
            start();
            int[][] clicks = { new[] { 100, 100, 600 }, new[] { 200, 100, 900 }, new[] { 300, 100, 1200 }, new[] { 100, 250, 1500 }, new[] { 400, 300, 2500 } };
            int next = 0;
            bool down = false;
            DateTime until = DateTime.Now.AddSeconds(15);
            while (GameBase.FadeState != FadeStates.Out && DateTime.Now < until)
            {
                AudioEngine.Update();
                int time = AudioEngine.Time;
                Vector2 at = next < clicks.Length ? new Vector2(clicks[next][0], clicks[next][1]) : Vector2.Zero;
                if (time >= 1500 && time <= 2200)
                    at = new Vector2(100 + 200 * (time - 1500) / 714f, 250);
                at = GameBase.GamefieldToDisplay(at);
                if (next < clicks.Length && time >= clicks[next][2])
                {
                    window.Mouse((int)at.X, (int)at.Y, down = true);
                    next++;
                }
                else if (down && (time < 1500 || time > 2220))
                    window.Mouse((int)at.X, (int)at.Y, down = false);
                else
                    window.Move((int)at.X, (int)at.Y);
                InputManager.UpdateFrame();
                player.Update(new GameTime());
                GameBase.Scheduler.Update();
                Thread.Sleep(5);
            }
            Score played = Player.currentScore;
            Assert.True(played.pass);
            player.Dispose();
            player = null;
            for (int i = 0; i < 500 && !File.Exists(Path.Combine(data, "scores.txt")); i++)
                Thread.Sleep(10);

            // After a restart the map's online ranking lists the play as the player made it.
            BeatmapManager.ProcessBeatmaps();
            Score online = Assert.Single(onlineScores(BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Auto")));
            Assert.Equal(new object[] { "player", played.totalScore, played.maxCombo, played.count300, played.count100, played.countMiss, true },
                new object[] { online.playerName, online.totalScore, online.maxCombo, online.count300, online.count100, online.countMiss, online.isOnline });
        }
        finally
        {
            ConfigManager.sWebHost = host;
            GameBase.User.Name = string.Empty;
        }
    }
}
