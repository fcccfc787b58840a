using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using osu.GameModes.Edit;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using Xunit;

namespace RetroGecko.Tests.Client.Edit;

[Collection("Client statics")]
public class EditorTests : IDisposable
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
        editor = new Editor(new Game());
    }

    public void Dispose()
    {
        BeatmapManager.Current = null;
        Directory.Delete(root, true);
    }

    private string[] Objects() => editor.hitObjectManager.hitObjects.Select(h => $"{h.GetType().Name}@{h.StartTime}:{h.Position.X},{h.Position.Y}").ToArray();

    [Fact]
    public void PlacingACircleIsUndoneAndRedone()
    {
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100", "SliderOsu@2000:100,200" }, Objects());

        editor.UndoPush();
        editor.hitObjectManager.Add(editor.hitObjectManager.ParseHitObject("300,300,1500,1,0"), true, true);
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100", "HitCircleOsu@1500:300,300", "SliderOsu@2000:100,200" }, Objects());
        Assert.True(editor.Dirty);

        editor.Undo();
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100", "SliderOsu@2000:100,200" }, Objects());
        editor.Redo();
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100", "HitCircleOsu@1500:300,300", "SliderOsu@2000:100,200" }, Objects());
        editor.Redo();
        Assert.Equal(3, Objects().Length);
    }

    [Fact]
    public void MovingASliderAndDeletingACircleAreUndoneStepByStep()
    {
        SliderOsu slider = (SliderOsu)editor.hitObjectManager.hitObjects[1];
        editor.UndoPush();
        slider.SetBasePosition(new Vector2(150, 250), false);
        Assert.Equal(new Vector2(290, 250), slider.sliderCurvePoints[1]);

        editor.UndoPush();
        editor.hitObjectManager.Remove(editor.hitObjectManager.hitObjects[0], true);
        Assert.Equal(new[] { "SliderOsu@2000:150,250" }, Objects());

        editor.Undo();
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100", "SliderOsu@2000:150,250" }, Objects());
        editor.Undo();
        Assert.Equal(new[] { "HitCircleOsu@1000:100,100", "SliderOsu@2000:100,200" }, Objects());
        Assert.Equal(new Vector2(240, 200), ((Slider)editor.hitObjectManager.hitObjects[1]).sliderCurvePoints[1]);

        editor.Redo();
        editor.Redo();
        Assert.Equal(new[] { "SliderOsu@2000:150,250" }, Objects());
    }

    [Fact]
    public void SavedFileReadsBackWithTheChange()
    {
        editor.UndoPush();
        editor.hitObjectManager.Add(editor.hitObjectManager.ParseHitObject("300,300,1500,1,8"), true, true);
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
}
