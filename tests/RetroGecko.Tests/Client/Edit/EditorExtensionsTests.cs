using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GeckoEngine.Gui;
using GeckoEngine.Gui.Components;
using Microsoft.Xna.Framework;
using osu;
using osu.GameModes.Edit;
using osu.GameModes.Edit.Extensions;
using osu.GameModes.Edit.Extensions.Builtin.MapInformation;
using osu.GameplayElements.Beatmaps;
using osu.Gui.Components;
using osu.PluginSupport;
using RetroGecko.PluginSdk;
using RetroGecko.PluginSdk.Editor;
using RetroGecko.PluginSdk.Gui;
using Xunit;

namespace RetroGecko.Tests.Client.Edit;

/// <summary>
/// The editor's extensions, its own and a plug-in's: updated with the editor, and listed in its menu bar by name to open their windows.
/// </summary>
[Collection("Client statics")]
public class EditorExtensionsTests : IDisposable
{
    private const string map = "osu file format v14\n\n[General]\nAudioFilename: audio.mp3\n\n[Metadata]\nTitle:Extended\nArtist:Someone\nCreator:Tester\nVersion:Normal\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,1000,5,0\n";

    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-extensions-" + Guid.NewGuid().ToString("N"));
    private Editor editor;

    public EditorExtensionsTests()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "map.osu"), map);
        BeatmapManager.Current = new Beatmap { ContainingFolder = root, Filename = "map.osu" };
        if (GameBase.Instance == null)
            new GameBase(null);
        if (GameBase.graphics == null)
            GameBase.graphics = (GraphicsDeviceManager)typeof(GeckoEngine.GeckoGame).GetProperty("Graphics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.Instance);
        GameBase.FadeState = FadeStates.Idle;
        GameBase.Mode = OsuModes.Edit;
    }

    public void Dispose()
    {
        editor?.Dispose();
        EditorExtensions.Extensions.RemoveAll(e => e is PluginEditorExtension);
        windows().Clear();
        GameBase.RunningGameMode = null;
        GameBase.Mode = OsuModes.Unknown;
        BeatmapManager.Current = null;
        Directory.Delete(root, true);
    }

    private static List<WindowComponent> windows() =>
        (List<WindowComponent>)typeof(ImGuiManager).GetField("_windows", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.Instance.Gui);

    private static ToolStripMenuItem item(string text) =>
        GameBase.EditorControl.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == "Extensions").DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == text);

    [Fact]
    public void APluginsExtensionIsUpdatedWithTheEditorAndItsWindowAndTheEditorsOwnOpenFromTheMenu()
    {
        CountingPlugin plugin = new CountingPlugin(new OsuGameInterface(GameBase.Instance));
        plugin.Game.RegisterEditorPlugin(plugin);
        editor = new Editor(GameBase.Instance);
        GameBase.RunningGameMode = editor;
        editor.Initialize();

        editor.Update(new GameTime());
        editor.Update(new GameTime());
        Assert.Equal(2, plugin.Updates);

        item("Counter").PerformClick();
        item("Map Information").PerformClick();
        Assert.NotNull(item("Strain Display"));
        GameBase.Scheduler.Update();
        Assert.Contains(windows(), w => w is PluginWindowComponent);
        Assert.Contains(windows(), w => w is MapInformationWindow);

        // an open window is not opened twice
        item("Map Information").PerformClick();
        GameBase.Scheduler.Update();
        Assert.Single(windows(), w => w is MapInformationWindow);
    }

    [Fact]
    public void TheEditorsOwnWindowsCloseWhenTheEditorIsLeft()
    {
        GameBase.spriteManagerOverlay ??= new osu.Graphics.Sprites.SpriteManager();
        MapInformationWindow info = new MapInformationWindow(GameBase.Instance);
        GameBase.Instance.Gui.AddWindow(info);
        GameBase.Instance.Gui.AddWindow(new PluginWindowComponent(new CountWindow(new OsuGameInterface(GameBase.Instance))));
        GameBase.Scheduler.Update();

        GameBase.ChangeModeInstant(OsuModes.FilteredColonThree, true);
        GameBase.Scheduler.Update();
        try
        {
            Assert.DoesNotContain(windows(), w => w is MapInformationWindow);
            Assert.False(info.IsOpen); // so its extension opens it again in the editor
            Assert.Contains(windows(), w => w is PluginWindowComponent);
        }
        finally
        {
            GameBase.Instance.Components.Remove(GameBase.RunningGameMode);
            GameBase.RunningGameMode.Dispose();
        }
    }

    private class CountingPlugin(IGameInterface game) : EditorPlugin(game)
    {
        internal int Updates;

        public override string ExtensionName => "Counter";

        public override void Update() => Updates++;

        public override PluginWindow OpenExtensionWindow() => new CountWindow(Game);
    }

    private class CountWindow(IGameInterface game) : PluginWindow(game)
    {
        public override string Title => "Count";

        public override void Layout()
        {
        }
    }
}
