using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using osu;
using osu.GameModes.Edit;
using osu.GameModes.Edit.Extensions;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Input;
using osu.Input.Handlers;
using osu.Graphics.Sprites;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using RetroGecko.PluginSdk;
using RetroGecko.PluginSdk.Editor;
using RetroGecko.PluginSdk.Gui;
using osu.PluginSupport;
using osu.GameModes.Edit.Extensions.Builtin.MapInformation;
using osu.GameModes.Edit.Extensions.Builtin.StrainDisplay;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Edit;

[Collection("Client statics")]
public partial class EditorTests : IDisposable
{
    private const string Map = @"osu file format v14

[General]
AudioFilename: audio.mp3

[Editor]
Bookmarks: 500

[Metadata]
Title:Test Song
Version:Normal

[Difficulty]
CircleSize:4
SliderMultiplier:1.4

[TimingPoints]
0,500,4,1,0,100,1,0

[HitObjects]
100,100,1000,5,0
100,200,2000,6,0,L|240:200,1,140
";

    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-editor-" + Guid.NewGuid().ToString("N"));
    private readonly Editor editor;

    public EditorTests()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "map.osu"), Map);
        BeatmapManager.Current = new Beatmap { ContainingFolder = root, Filename = "map.osu" };
        if (GameBase.Instance == null)
            new GameBase(null);
        if (GameBase.graphics == null)
            GameBase.graphics = (GraphicsDeviceManager)typeof(GeckoEngine.GeckoGame).GetProperty("Graphics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.Instance);
        GameBase.FadeState = FadeStates.Idle;
        editor = new Editor(GameBase.Instance);
        GameBase.RunningGameMode = editor;
        editor.Initialize();
    }

    public void Dispose()
    {
        editor.Dispose();
        GameBase.RunningGameMode = null;
        BeatmapManager.Current = null;
        Directory.Delete(root, true);
    }

    private HitObjectManager manager => editor.hitObjectManager;

    private string[] Objects() => manager.hitObjects.Select(h => $"{h.GetType().Name}@{h.StartTime}:{h.Position.X},{h.Position.Y}").ToArray();

    [Fact]
    public void OpensTheMapAndBuildsItsTimelineEachFrame()
    {
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100", "SliderOsu@2000:100,200" }, Objects());
        Assert.Equal(new[] { 500 }, HitObjectManager.Bookmarks);

        editor.Update(new GameTime());
        Assert.NotEmpty(manager.spriteManager.SpriteList);
    }

    [Fact]
    public void ThePlayingSongSoundsEachObjectOnceAsItPassesIt()
    {
        Assert.IsType<HitObjectManagerEditor>(manager);
        HitObject circle = manager.hitObjects[0];
        // A song that cannot be read runs as a silent clock, playing.
        osu.Audio.AudioEngine.LoadAndPreviewMp3(Path.Combine(root, "audio.mp3"), false);

        osu.Audio.AudioEngine.TimeLastFrame = 990;
        osu.Audio.AudioEngine.Time = 1005;
        editor.Update(new GameTime());
        Assert.True(circle.Sounded);

        osu.Audio.AudioEngine.TimeLastFrame = 1005;
        osu.Audio.AudioEngine.Time = 1500;
        editor.Update(new GameTime());
        Assert.False(circle.Sounded);
        osu.Audio.AudioEngine.FreeMusic();
    }

    [Fact]
    public void WithAnOffsetTheArrowKeysStillLandOnTheSnappedBeat()
    {
        osu.Configuration.ConfigManager.sOffset = 749;
        try
        {
            File.WriteAllBytes(Path.Combine(root, "audio.wav"), AudioTests.Wav(4));
            osu.Audio.AudioEngine.LoadAndPreviewMp3(Path.Combine(root, "audio.wav"), false);
            osu.Audio.AudioEngine.Pause();
            // The song 749 ms before the beat at 1000 ms is the game's 1000 ms (0.251 s, not exact as a float or in samples).
            osu.Audio.AudioEngine.seekTo(251);

            KeyboardHandler.DoKeyPressed(Keys.Right);
            Assert.Equal(1000 + 500 / Editor.beatSnapDivisor, osu.Audio.AudioEngine.Time);
            KeyboardHandler.DoKeyPressed(Keys.Left);
            Assert.Equal(1000, osu.Audio.AudioEngine.Time);
        }
        finally
        {
            osu.Configuration.ConfigManager.sOffset = 0;
            osu.Audio.AudioEngine.FreeMusic();
        }
    }

    [Fact]
    public void TheTimingScreensResetForgetsTheBeatAndLeavesTheSongUntimedForTheTimeline()
    {
        osu.Audio.AudioEngine.LoadAndPreviewMp3(Path.Combine(root, "audio.mp3"), false);
        osu.Audio.AudioEngine.seekTo(1000);
        KeyboardHandler.DoKeyPressed(Keys.F3);
        KeyboardHandler.DoKeyPressed(Keys.R);
        osu.Audio.AudioEngine.FreeMusic();

        // The timeline steps by the beat while the song is timed: a forgotten beat is no timed song.
        Assert.False(osu.Audio.AudioEngine.beatSync && osu.Audio.AudioEngine.beatLength == 0);
    }

    [Fact]
    public void TheTimingScreensRepeatingArrowsTakeAClick()
    {
        double velocity = BeatmapManager.Current.DifficultySliderMultiplier;

        // The slider velocity's right arrow, in the window's 640x480 layout.
        ClickTimingScreen(new Vector2(382, 260));

        Assert.Equal(velocity + 0.1, BeatmapManager.Current.DifficultySliderMultiplier, 6);
    }

    [Fact]
    public void TheTimingScreensBpmArrowRetimesTheSectionTheSongIsIn()
    {
        osu.Audio.AudioEngine.LoadAndPreviewMp3(Path.Combine(root, "audio.mp3"), false);
        osu.Audio.AudioEngine.seekTo(1000);

        // The BPM's right arrow shortens the beat of the map's timing point, which the next frame takes again.
        ClickTimingScreen(new Vector2(382, 130));
        osu.Audio.AudioEngine.UpdateActiveTimingPoint(false);
        osu.Audio.AudioEngine.FreeMusic();

        Assert.Equal(499.9, BeatmapManager.Current.ControlPoints[0].beatLength, 6);
        Assert.Equal(499.9, osu.Audio.AudioEngine.beatLength, 6);
        // A change to keep: leaving asks to save it.
        Assert.True(editor.Dirty);
    }

    private void ClickTimingScreen(Vector2 position)
    {
        KeyboardHandler.DoKeyPressed(Keys.F3);
        GameBase.Time += 1000;
        SpriteManager controls = (SpriteManager)typeof(Editor).GetField("uiManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
        foreach (bool down in new[] { false, true, false })
        {
            MouseManager.Update(position * GameBase.WindowRatio, true, down ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, 0, true);
            controls.Update();
        }
    }

    [Fact]
    public void ComposeStepsAreUndoneAndRedoneOneByOne()
    {
        string[] start = Objects();

        editor.UndoPush();
        manager.Add(manager.HitFactory.CreateHitCircle(new Vector2(300, 300), 1500, false, HitObjectSoundType.Normal, 0), true, true);
        string[] placedCircle = Objects();

        editor.UndoPush();
        Slider slider = manager.HitFactory.CreateSlider(new Vector2(50, 50), 2500, false, HitObjectSoundType.Normal, CurveTypes.Bezier, 1, 0,
            new List<Vector2> { new Vector2(50, 50), new Vector2(50, 50) }, null, 0);
        manager.Add(slider, true, true);
        slider.PlacePointNext(new Vector2(150, 50));
        Assert.Equal(100, slider.sliderLength, 3);
        string[] placedSlider = Objects();

        editor.UndoPush();
        manager.hitObjects[0].ModifyPosition(new Vector2(200, 120));
        string[] moved = Objects();
        Assert.Equal("HitCircleOsu@1000:200,120", moved[0]);

        editor.SelectSingle(manager.hitObjects[1]);
        editor.DeleteSelection();
        string[] deleted = Objects();
        Assert.Equal(placedSlider.Length - 1, deleted.Length);

        string[][] steps = { start, placedCircle, placedSlider, moved, deleted };
        for (int i = steps.Length - 2; i >= 0; i--)
        {
            editor.Undo();
            Assert.Equal(steps[i], Objects());
        }
        for (int i = 1; i < steps.Length; i++)
        {
            editor.Redo();
            Assert.Equal(steps[i], Objects());
        }
    }

    /// <summary>
    /// The mouse as the game's input hands it on, at a play field point, then one editor frame.
    /// </summary>
    private void mouse(float x, float y, bool down)
    {
        Vector2 window = GameBase.GamefieldToDisplay(new Vector2(x, y));
        InputManager.CursorPosition = window;
        MouseManager.Update(window, true, down ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, 0, true);
        editor.Update(new GameTime());
    }

    [Fact]
    public void AClickPlacesACircleAndADragMovesItAsOneStep()
    {
        KeyboardHandler.DoKeyPressed(Keys.D2);
        mouse(304, 304, false);
        mouse(304, 304, true);
        mouse(304, 304, false);
        Assert.Contains(manager.hitObjects, h => h.Position == new Vector2(304, 304) && !h.IsHit);

        KeyboardHandler.DoKeyPressed(Keys.D1);
        mouse(304, 304, false);
        mouse(304, 304, true);
        mouse(304, 304, true);
        mouse(400, 304, true);
        mouse(400, 304, false);
        Assert.Contains(manager.hitObjects, h => h.Position == new Vector2(400, 304));

        editor.Undo();
        Assert.Contains(manager.hitObjects, h => h.Position == new Vector2(304, 304));
        editor.Undo();
        Assert.Equal(2, manager.hitObjects.Count);
    }

    [Fact]
    public void PastedAndClonedObjectsAreDrawn()
    {
        editor.SelectSingle(manager.hitObjects[1]);
        editor.CopySelection();
        editor.CloneSelection();
        osu.Audio.AudioEngine.Time = 5000;
        editor.PasteSelection();

        Assert.Equal(4, manager.hitObjects.Count);
        Assert.All(manager.hitObjects.SelectMany(h => h.Sprites), p => Assert.Contains(p, manager.spriteManager.SpriteList));
    }

    [Fact]
    public void AnUndoneMoveTakesTheCircleOnScreenBackWithIt()
    {
        KeyboardHandler.DoKeyPressed(Keys.D1);
        mouse(100, 100, false);
        mouse(100, 100, true);
        mouse(100, 100, true);
        mouse(192, 96, true);
        mouse(192, 96, false);

        editor.Undo();
        HitCircleOsu circle = (HitCircleOsu)manager.hitObjects[0];
        Assert.Equal(new Vector2(100, 100), circle.Position);
        Assert.Equal(circle.Position, circle.SpriteHitCircle.CurrentPosition);
    }

    [Fact]
    public void AClickThatMovesNothingLeavesNoUndoStep()
    {
        editor.UndoPush();
        manager.Add(manager.ParseHitObject("304,304,1500,1,0"), true, true);
        KeyboardHandler.DoKeyPressed(Keys.D1);
        mouse(304, 304, false);
        mouse(304, 304, true);
        mouse(304, 304, true);
        mouse(304, 304, false);

        editor.Undo();
        Assert.Equal(2, manager.hitObjects.Count);
    }

    [Fact]
    public void ASlidersPointsDragOnAndOffItsBodyAndEachDragIsOneUndoStep()
    {
        File.WriteAllText(Path.Combine(root, "map.osu"), Map.Replace("L|240:200,1,140", "B|170:120|240:200,1,140"));
        editor.LoadFile();
        editor.UndoPush();
        manager.Add(manager.ParseHitObject("400,100,1500,1,0"), true, true);
        osu.Audio.AudioEngine.Time = 2000;
        Slider slider = manager.hitObjects.OfType<Slider>().Single();
        KeyboardHandler.DoKeyPressed(Keys.D1);
        mouse(100, 200, false);
        mouse(100, 200, true);
        mouse(100, 200, false);

        // Its end point, on the body, then its middle point, off it.
        foreach (Vector2 point in new[] { new Vector2(240, 200), new Vector2(170, 120) })
        {
            mouse(point.X, point.Y, false);
            mouse(point.X, point.Y, true);
            mouse(point.X, point.Y, true);
            mouse(point.X, point.Y + 40, true);
            mouse(point.X, point.Y + 40, false);
        }
        Assert.InRange(Vector2.Distance(new Vector2(170, 160), slider.sliderCurvePoints[1]), 0, 1.5f);

        editor.Undo();
        slider = manager.hitObjects.OfType<Slider>().Single();
        Assert.Equal(new Vector2(170, 120), slider.sliderCurvePoints[1]);
        editor.Undo();
        slider = manager.hitObjects.OfType<Slider>().Single();
        Assert.Equal(new Vector2(240, 200), slider.sliderCurvePoints[2]);
        // The step before the drags comes next: the circle placed goes.
        editor.Undo();
        Assert.Equal(2, manager.hitObjects.Count);
    }

    [Fact]
    public void ANewStepAfterUndoClearsRedo()
    {
        editor.UndoPush();
        manager.hitObjects[0].ModifyPosition(new Vector2(300, 300));
        editor.Undo();
        Assert.Equal(new Vector2(100, 100), manager.hitObjects[0].Position);

        editor.UndoPush();
        manager.Remove(manager.hitObjects[1], true);
        editor.Redo();
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100" }, Objects());
    }

    [Fact]
    public void MovingASliderInTimeMovesItsEndAndTicks()
    {
        Slider slider = (Slider)manager.hitObjects[1];
        int length = slider.EndTime - slider.StartTime;
        slider.ModifyTime(3000);
        Assert.Equal(3000 + length, slider.EndTime);
        Assert.All(slider.sliderScoreTimingPoints, t => Assert.InRange(t, 3000, 3000 + length));
    }

    [Fact]
    public void SavedFileReadsBackWithTheChange()
    {
        editor.UndoPush();
        manager.Add(manager.ParseHitObject("300,300,1500,1,8"), true, true);
        HitObjectManager.Bookmarks.Add(1200);
        editor.SaveFile();
        Assert.False(editor.Dirty);

        HitObjectManager reread = new HitObjectManager { Beatmap = new Beatmap { ContainingFolder = root, Filename = "map.osu" } };
        reread.LoadFile();
        Assert.Equal(new[] { 1000, 1500, 2000 }, reread.hitObjects.Select(h => h.StartTime));
        Assert.Equal(HitObjectSoundType.Clap, reread.hitObjects[1].SoundType);
        Assert.Equal(140, ((Slider)reread.hitObjects[2]).sliderLength, 3);
        Assert.Equal("Test Song", reread.Beatmap.Title);

        editor.LoadFile();
        Assert.Equal(new[] { 500, 1200 }, HitObjectManager.Bookmarks);
    }

    [Fact]
    public void TheSliderVelocityBackgroundBreaksAndBookmarksAreSavedOnce()
    {
        File.WriteAllText(Path.Combine(root, "map.osu"), Map.Replace("[Editor]", "").Replace("Bookmarks: 500", ""));
        HitObjectManager.Bookmarks.Add(1200);
        ClickTimingScreen(new Vector2(382, 260));
        editor.eventManager.Add("bg.jpg", 0);
        editor.eventManager.Add(new EventBreak(1200, 1800));
        editor.SaveFile();
        editor.SaveFile();

        HitObjectManager reread = new HitObjectManager { Beatmap = new Beatmap { ContainingFolder = root, Filename = "map.osu" } };
        reread.LoadFile();
        Assert.Equal(1.5, reread.Beatmap.DifficultySliderMultiplier, 6);
        Assert.Equal("bg.jpg", reread.eventManager.backgroundEvent.Filename);
        Assert.Single(File.ReadAllLines(Path.Combine(root, "map.osu")), l => l == "2,1200,1800");
        editor.LoadFile();
        Assert.Equal(new[] { 500, 1200 }, HitObjectManager.Bookmarks);
    }

    [Fact]
    public void ATimingPointsEffectsAreSavedAsReadAndItsFlagOmitsTheFirstManiaBarLine()
    {
        File.WriteAllText(Path.Combine(root, "map.osu"), Map.Replace("1,0\n", "1,0\n1000,500,4,1,0,100,1,9\n1500,500,4,1,0,100,1,8\n"));
        editor.LoadFile();
        editor.SaveFile();
        string[] lines = File.ReadAllLines(Path.Combine(root, "map.osu"));
        Assert.Contains("1000,500,4,1,0,100,1,9", lines);
        Assert.Contains("1500,500,4,1,0,100,1,8", lines);

        // In mania the flagged section starts with no bar line.
        HitObjectManagerMania mania = new HitObjectManagerMania { Beatmap = new Beatmap { ContainingFolder = root, Filename = "map.osu" } };
        mania.LoadFile();
        List<pSprite> bars = (List<pSprite>)typeof(HitObjectManagerMania).GetField("barLines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mania);
        Assert.DoesNotContain(bars, b => b.Transformations.Exists(t => t.Time2 == 1000));
    }

    [Fact]
    public void TheObjectsOwnSamplesAndASlidersEdgeSetsAreSavedAsRead()
    {
        string[] read = { "300,200,1500,1,2,2:3:1:70:hit.wav", "100,200,2000,6,0,L|240:200,2,140,2|0|8,1:2|0:0|2:0,3:0:0:40:", "256,192,3000,12,0,4000,1:0:0:0:" };
        File.WriteAllText(Path.Combine(root, "map.osu"), Map.Replace("100,200,2000,6,0,L|240:200,1,140\n", string.Join("\n", read) + "\n"));
        editor.LoadFile();
        editor.SaveFile();
        Assert.Equal(read, File.ReadAllLines(Path.Combine(root, "map.osu")).Where(l => read.Contains(l)));
    }

    [Fact]
    public void SavesRightAfterChangesWhileTheStrainDisplayReadsTheMap()
    {
        EditorExtensions.Extensions.OfType<StrainDisplayExtension>().Single().OpenExtensionWindow();
        // Each change starts a strain calculation that reads the file on its own thread.
        for (int i = 0; i < 30; i++)
        {
            editor.UndoPush();
            editor.SaveFile();
        }
        Assert.False(editor.Dirty);
    }

    [Fact]
    public void EscapeLeavesForTheEditorsSongList()
    {
        KeyboardHandler.DoKeyPressed(Keys.Escape);
        GameBase.Scheduler.Update();
        Assert.Equal(FadeStates.Out, GameBase.FadeState);
    }

    [Fact]
    public void ThePlaybackRateChosenInTheEditorEndsWithTheEditor()
    {
        editor.ChangeAudioRate(50);
        Assert.Equal(50, osu.Audio.AudioEngine.CurrentPlaybackRate);

        editor.Dispose();
        Assert.Equal(100, osu.Audio.AudioEngine.CurrentPlaybackRate);
    }

    [Fact]
    public void EditorPluginsAndExtensionsReceiveEventsAndOpenTheirWindows()
    {
        OsuGameInterface game = new OsuGameInterface(GameBase.Instance);
        RecordingPlugin plugin = new RecordingPlugin(game);
        game.RegisterEditorPlugin(plugin);
        try
        {
            editor.LoadFile();
            editor.SaveFile();
            Assert.Equal(new[] { EditorEvent.Changed, EditorEvent.MapLoaded, EditorEvent.MapSaved }.Select(e => (int)e), plugin.Events.Select(e => (int)e));

            EditorExtensions.Extensions.Last().OpenExtensionWindow();
            Assert.True(plugin.Opened);
            Assert.NotNull(EditorExtensions.Extensions.OfType<MapInformationExtension>().Single().OpenExtensionWindow());
            Assert.NotNull(EditorExtensions.Extensions.OfType<StrainDisplayExtension>().Single().OpenExtensionWindow());
        }
        finally
        {
            EditorExtensions.Extensions.RemoveAll(e => e is PluginEditorExtension);
        }
    }

    /// <summary>
    /// Mono has no message-mode pipes, so the server's own handler answers over a byte-mode pipe here.
    /// </summary>
    private BinaryReader askMtipc(NamedPipeServerStream server, NamedPipeClientStream client, MTIPC.IpcCommon.MessageType type)
    {
        typeof(MTIPCServer).GetField("server", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, server);
        ((Queue<byte[]>)typeof(MTIPCServer).GetField("msgQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Enqueue(BitConverter.GetBytes((int)type));
        MTIPCServer.HandleQueuedMessages();
        byte[] buffer = new byte[4096];
        int count = client.Read(buffer, 0, buffer.Length);
        return new BinaryReader(new MemoryStream(buffer, 0, count));
    }

    [Fact]
    public void MtipcAnswersWithTheOpenBeatmap()
    {
        string name = "rg-mtipc-" + Guid.NewGuid().ToString("N");
        using NamedPipeServerStream server = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        using NamedPipeClientStream client = new NamedPipeClientStream(".", name, PipeDirection.InOut);
        IAsyncResult wait = server.BeginWaitForConnection(null, null);
        client.Connect(1000);
        server.EndWaitForConnection(wait);
        try
        {
            BinaryReader beatmap = askMtipc(server, client, MTIPC.IpcCommon.MessageType.ReadBeatmap);
            Assert.Equal(1.4, beatmap.ReadDouble(), 3);

            BinaryReader bookmarks = askMtipc(server, client, MTIPC.IpcCommon.MessageType.ReadBookmarks);
            Assert.Equal(1, bookmarks.ReadInt32());
            Assert.Equal(500, bookmarks.ReadInt32());

            BinaryReader timing = askMtipc(server, client, MTIPC.IpcCommon.MessageType.ReadControlPoints);
            Assert.Equal(1, timing.ReadInt32());
            Assert.Equal(500, timing.ReadDouble());

            BinaryReader objects = askMtipc(server, client, MTIPC.IpcCommon.MessageType.ReadObjects);
            Assert.Equal(2, objects.ReadInt32());
            Assert.Equal(0, objects.ReadDouble());
            Assert.Equal(1000, objects.ReadInt32());

            BinaryReader time = askMtipc(server, client, MTIPC.IpcCommon.MessageType.EditorTime);
            Assert.Equal(osu.Audio.AudioEngine.Time, time.ReadInt32());
        }
        finally
        {
            typeof(MTIPCServer).GetField("server", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    private class RecordingPlugin : EditorPlugin
    {
        internal readonly List<EditorEvent> Events = new List<EditorEvent>();
        internal bool Opened;

        public RecordingPlugin(IGameInterface game) : base(game)
        {
        }

        public override string ExtensionName => "Recorder";

        public override void HandleEvent(EditorEvent type) => Events.Add(type);

        public override PluginWindow OpenExtensionWindow()
        {
            Opened = true;
            return null;
        }
    }
}
