using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.GameModes.Edit;
using osu.GameModes.Edit.AIMod;
using osu.GameModes.Edit.AiMod;
using osu.GameModes.Edit.AiMod.Rulesets;
using osu.GameModes.Edit.Forms;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using Xunit;

namespace RetroGecko.Tests.Client.Edit;

[Collection("Client statics")]
public class EditorToolsTests : IDisposable
{
    // Four evenly spaced circles on the beat, a background and a preview point: nothing for AiMod to find.
    private const string CleanMap = @"osu file format v14

[General]
AudioFilename: audio.mp3
PreviewTime: 1000

[Metadata]
Title:Test Song
Version:Normal

[Difficulty]
CircleSize:4
SliderMultiplier:1.4

[Events]
0,0,""bg.jpg"",0,0

[TimingPoints]
0,500,4,1,0,100,1,0

[HitObjects]
100,100,1000,5,0
200,100,1500,1,2
300,100,2000,1,0
400,100,2500,1,0
";

    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-editortools-" + Guid.NewGuid().ToString("N"));
    private Editor editor;

    private void open(string map)
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "map.osu"), map);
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
        editor?.Dispose();
        GameBase.RunningGameMode = null;
        BeatmapManager.Current = null;
        if (Directory.Exists(root))
            Directory.Delete(root, true);
    }

    private List<HitObject> objects => editor.hitObjectManager.hitObjects;

    private static T field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    private static void call(object o, string name, params object[] args) =>
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

    /// <summary>
    /// Presses Run in the editor's AiMod window and reads the Information column of its grid.
    /// </summary>
    private string[] runAiMod()
    {
        editor.ShowAiMod();
        field<Button>(editor.aiMod, "buttonRun").PerformClick();
        return field<DataGridView>(editor.aiMod, "dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value).ToArray();
    }

    [Fact]
    public void AiModListsTheUnsnappedObjectAndNothingForACleanMap()
    {
        open(CleanMap);
        Assert.Equal(new[] { "No problems were found in this map!" }, runAiMod());

        objects[2].ModifyTime(2013);
        string[] found = runAiMod();
        Assert.Contains("This object is not snapped to the beat.", found);
        Assert.DoesNotContain("No problems were found in this map!", found);
    }

    [Fact]
    public void SnappingAcceptsTwelfthsAndSixteenthsAndChecksTheEndOfLongObjects()
    {
        open(CleanMap);
        objects[1].ModifyTime(1708);
        objects[3].ModifyTime(2594);
        Assert.Empty(new AISnapping(editor).Run());

        editor.hitObjectManager.Add(editor.hitObjectManager.HitFactory.CreateSpinner(3000, 3210, HitObjectSoundType.Normal), true, false);
        AIReport report = Assert.Single(new AISnapping(editor).Run());
        Assert.Equal("The end of this object is not snapped to the beat.", report.Information);
        Assert.Equal(3000, report.Time);
    }

    [Fact]
    public void ErrorsFindObjectsTooCloseAndAMissingBackground()
    {
        open(CleanMap.Replace("0,0,\"bg.jpg\",0,0", ""));
        objects[1].ModifyTime(1005);
        string[] found = new AIErrors(editor).Run().Select(r => r.Information).ToArray();
        Assert.Equal(new[] { "Your beatmap has no background image.", "These two objects are less than 10ms apart!" }, found);
    }

    [Fact]
    public void ObjectsTooCloseStayUnfixedUntilTenMillisecondsApart()
    {
        open(CleanMap);
        objects[1].ModifyTime(1005);
        AIReport report = Assert.Single(new AIErrors(editor).Run(), r => r.Information == "These two objects are less than 10ms apart!");
        Func<bool> isFixed = () => (bool)field<Delegate>(report, "corrected").DynamicInvoke();

        Assert.False(isFixed());
        objects[1].ModifyTime(1010);
        Assert.True(isFixed());
    }

    [Fact]
    public void SpacingFlagsAJumpInsideACombo()
    {
        open(CleanMap);
        objects[3].ModifyPosition(new Vector2(500, 300));
        AIReport report = Assert.Single(new AISpacing(editor).Run());
        Assert.Equal("This object is too far from the previous object.", report.Information);
        Assert.Equal(new[] { objects[2], objects[3] }, report.RelatedHitObjects);
    }

    [Fact]
    public void HitsoundToTimingSetsKatOnWhistlesAndDrumAfterThem()
    {
        open(CleanMap);
        foreach (HitObject h in objects)
            editor.Select(h);
        using (HitsoundToTimingPoint form = new HitsoundToTimingPoint())
            call(form, "btnOK_Click", null, EventArgs.Empty);

        List<ControlPoint> points = AudioEngine.ControlPoints;
        Assert.Equal(new[] { 0d, 1500, 2000 }, points.Select(p => p.offset));
        Assert.Equal(CustomSampleSet.Kat, points[1].customSamples);
        Assert.Equal(CustomSampleSet.Drum, points[2].customSamples);
        Assert.False(points[1].timingChange);
        Assert.True(editor.Dirty);

        editor.SaveFile();
        HitObjectManager reread = new HitObjectManager { Beatmap = new Beatmap { ContainingFolder = root, Filename = "map.osu" } };
        reread.LoadFile();
        Assert.Equal(new[] { CustomSampleSet.Kat, CustomSampleSet.Drum }, reread.Beatmap.ControlPoints.Skip(1).Select(p => p.customSamples).ToArray());
        Assert.Equal(4, reread.hitObjects.Count);
    }

    [Fact]
    public void PerfectCurveConverterTurnsAnArcIntoABezierAlongTheSameCircle()
    {
        open(CleanMap + "100,300,3000,2,0,P|200:200|300:300,1,282\n");
        SliderOsu slider = (SliderOsu)objects.Last();
        Assert.Equal(CurveTypes.PerfectCurve, slider.CurveType);
        editor.SelectSingle(slider);

        using (PerfectCurveConverter form = new PerfectCurveConverter())
        {
            call(form, "OnShown", EventArgs.Empty);
            call(form, "btnOK_Click", null, EventArgs.Empty);
        }

        Assert.Equal(CurveTypes.Bezier, slider.CurveType);
        Assert.True(slider.sliderCurvePoints.Count > 3);
        Vector2 centre = new Vector2(200, 300);
        foreach (Vector2 p in slider.sliderCurvePoints)
            Assert.InRange(Vector2.Distance(p, centre), 99, 101);
        Assert.Equal(new Vector2(100, 300), slider.sliderCurvePoints[0]);
        Assert.Equal(new Vector2(300, 300), slider.sliderCurvePoints.Last());

        editor.Undo();
        Assert.Equal(CurveTypes.PerfectCurve, ((Slider)objects.Last()).CurveType);
    }
}
