using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu;
using osu.Configuration;
using osu.GameModes.Edit;
using osu.GameplayElements.Beatmaps;
using Xunit;

namespace RetroGecko.Tests.Client.Replay;

/// <summary>
/// The editor's menu bar: its tool items open the editor's tools, and its setting items change the editor,
/// whose change the bar then shows checked.
/// </summary>
[Collection("Client statics")]
public class EditorMenuTests : IDisposable
{
    private const string map = "osu file format v14\n\n[General]\nAudioFilename: audio.mp3\n\n[Metadata]\nTitle:Menu\nArtist:Someone\nCreator:Tester\nVersion:Normal\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,1000,5,0\n200,100,1500,1,0\n";

    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-editormenu-" + Guid.NewGuid().ToString("N"));
    private readonly Editor editor;
    private readonly int divisor = ConfigManager.sBeatSnapDivisor;

    public EditorMenuTests()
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
        editor.aiMod?.Dispose();
        editor.Dispose();
        ConfigManager.sBeatSnapDivisor = divisor;
        GameBase.RunningGameMode = null;
        BeatmapManager.Current = null;
        Directory.Delete(root, true);
    }

    private static ToolStripMenuItem item(string menu, string text) =>
        GameBase.EditorControl.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == menu).DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == text);

    [Fact]
    public void ToolsAiModOpensTheEditorsAiModWindow()
    {
        Assert.True(GameBase.MenuVisible);
        item("Tools", "AiMod").PerformClick();

        Assert.NotNull(editor.aiMod);
        Assert.True(editor.aiMod.Visible);
    }

    [Fact]
    public void ASettingChosenInTheMenuChangesTheEditorAndMovesTheCheck()
    {
        item("Beat snap divisor", "1/2").PerformClick();

        Assert.Equal(2, Editor.beatSnapDivisor);
        Assert.True(item("Beat snap divisor", "1/2").Checked);
        Assert.False(item("Beat snap divisor", "1/4").Checked);
    }
}
