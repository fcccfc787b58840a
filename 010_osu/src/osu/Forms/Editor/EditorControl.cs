/*
 * The editor's menu bar, shown above the play field while the editor runs (GameBase.ShowMenu). Its items
 * call the editor: save, test, package and exit; the screen, snap divisor, grid size, slider curve and
 * playback rate; the tools (AiMod, the perfect-curve converter, hitsounds to timing points); and the editor's
 * extensions, each opening its window. The editor tells it each setting it changes, so that the checked items
 * show the editor's current choices, and its extensions when it opens.
 */
using System;
using System.Windows.Forms;
using osu.Audio;
using osu.GameModes.Edit.Components;
using osu.GameModes.Edit.Extensions;
using osu.GameModes.Edit.Forms;
using osu.GameplayElements.HitObjects;
using EditorMode = osu.GameModes.Edit.Editor;

namespace osu.Forms.Editor
{
    internal class EditorControl : MenuStrip
    {
        internal int AudioRate = 100;
        internal bool BeatSnap;
        internal int BeatSnapDivisor;
        internal GridSizes GridSize;
        internal EditorMode.Menus Menu;
        internal CurveTypes SliderCurveType;
        internal TimeSignatures TimeSignature;

        private readonly ToolStripMenuItem screenMenu;
        private readonly ToolStripMenuItem divisorMenu;
        private readonly ToolStripMenuItem gridMenu;
        private readonly ToolStripMenuItem curveMenu;
        private readonly ToolStripMenuItem rateMenu;
        private readonly ToolStripMenuItem extensionsMenu;

        internal EditorControl()
        {
            Dock = DockStyle.Top;

            Items.Add(menu(@"File",
                item(@"Save", e => e.SaveFile()),
                item(@"Test beatmap", e => e.testLevel()),
                item(@"Create .osz package", e => e.PackageOsz()),
                item(@"Exit", e => e.Exit())));
            Items.Add(screenMenu = menu(@"View",
                choice(@"Compose", EditorMode.Menus.Compose, e => e.LoadMenu(EditorMode.Menus.Compose)),
                choice(@"Design", EditorMode.Menus.Design, e => e.LoadMenu(EditorMode.Menus.Design)),
                choice(@"Timing", EditorMode.Menus.Timing, e => e.LoadMenu(EditorMode.Menus.Timing))));
            Items.Add(divisorMenu = menu(@"Beat snap divisor"));
            foreach (int divisor in new[] { 1, 2, 3, 4, 6, 8 })
                divisorMenu.DropDownItems.Add(choice(@"1/" + divisor, divisor, e => e.ChangeSnapDivisor(divisor)));
            Items.Add(gridMenu = menu(@"Grid size"));
            foreach (GridSizes size in Enum.GetValues(typeof(GridSizes)))
                gridMenu.DropDownItems.Add(choice(size.ToString(), size, e => e.ChangeGridSize(size)));
            Items.Add(curveMenu = menu(@"Slider curve"));
            foreach (CurveTypes type in Enum.GetValues(typeof(CurveTypes)))
                curveMenu.DropDownItems.Add(choice(type.ToString(), type, e => e.ChangeSliderCurve(type)));
            Items.Add(rateMenu = menu(@"Playback rate"));
            foreach (int rate in new[] { 25, 50, 75, 100 })
                rateMenu.DropDownItems.Add(choice(rate + @"%", rate, e => e.ChangeAudioRate(rate)));
            Items.Add(menu(@"Tools",
                item(@"AiMod", e => e.ShowAiMod()),
                item(@"Convert perfect curves", e => new PerfectCurveConverter().Show(GameBase.Form)),
                item(@"Hitsounds to timing points", e => new HitsoundToTimingPoint().Show(GameBase.Form))));
            Items.Add(extensionsMenu = menu(@"Extensions"));
        }

        private static ToolStripMenuItem menu(string text, params ToolStripItem[] items)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            return menu;
        }

        private static ToolStripMenuItem item(string text, Action<EditorMode> action)
        {
            return new ToolStripMenuItem(text, null, delegate
            {
                if (EditorMode.Instance != null)
                    action(EditorMode.Instance);
            });
        }

        /// <summary>
        /// An item standing for one value of a setting: checked while the editor has that value.
        /// </summary>
        private static ToolStripMenuItem choice(string text, object value, Action<EditorMode> action)
        {
            ToolStripMenuItem choice = item(text, action);
            choice.Tag = value;
            return choice;
        }

        private static void check(ToolStripMenuItem menu, object value)
        {
            foreach (ToolStripMenuItem choice in menu.DropDownItems)
                choice.Checked = Equals(choice.Tag, value);
        }

        internal void AudioRateChanged(int rate) => check(rateMenu, AudioRate = rate);
        internal void BeatSnapChanged(bool snap) => BeatSnap = snap;
        internal void BeatSnapDivisorChanged(int divisor) => check(divisorMenu, BeatSnapDivisor = divisor);
        internal void GridSizeChanged(GridSizes size) => check(gridMenu, GridSize = size);
        internal void MenuChanged(EditorMode.Menus menu) => check(screenMenu, Menu = menu);
        internal void SliderCurveTypeChanged(CurveTypes type) => check(curveMenu, SliderCurveType = type);
        internal void TimeSignatureChanged(TimeSignatures signature) => TimeSignature = signature;

        internal void ExtensionsChanged()
        {
            extensionsMenu.DropDownItems.Clear();
            foreach (EditorExtension extension in EditorExtensions.Extensions)
                extensionsMenu.DropDownItems.Add(item(extension.ExtensionName, e => extension.OpenExtensionWindow()));
        }
    }
}
