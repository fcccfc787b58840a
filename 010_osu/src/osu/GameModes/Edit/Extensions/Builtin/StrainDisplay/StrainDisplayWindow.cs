/*
 * Editor-only ImGui window that plots per-object strain for the current map and lets the user seek
 * by clicking the plot. RecalculateStrain runs on a background thread and replaces _strain as a
 * whole, which holds one float array per strain series name. Layout shows a placeholder until data
 * exists. It then draws the seek options, the peak and average of each series, and one plot line
 * per series, with the x axis being the object index. While seeking is allowed, the mouse x
 * position is rounded to an object index. That hit object is selected in the editor and audio
 * jumps to its start. Strain is calculated once, before the first layout; RecalculateStrain is
 * public for further refreshes.
 */
using System;
using GeckoEngine;
using osu.GameplayElements.Beatmaps;
using Hexa.NET.ImGui;
using Hexa.NET.ImPlot;
using osu.Jobs;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using GeckoEngine.Gui.Components;
using GeckoEngine.Gui;
using osu.GameplayElements.HitObjects;
using osu.Gui.Components;
using osu.Audio;

namespace osu.GameModes.Edit.Extensions.Builtin.StrainDisplay;

internal class StrainDisplayWindow(GeckoGame game) : WindowComponent(game), IRestrictToMode
{
    public override string Title => "Strain Display";
    public OsuModes RestrictToMode => OsuModes.Edit;
    
    /// <summary>
    /// Key is the series name and each index is one hit object; it starts empty so Layout shows the
    /// placeholder.
    /// </summary>
    private Dictionary<string, float[]> _strain = [];

    private bool _allowSeek = true;
    private bool _allowSeekOnlyShift = false;

    public override void BeforeFirstLayout()
        => RecalculateStrain();
    
    /// <summary>
    /// Values are cast to float for ImPlot, and the finished dictionary is assigned in one
    /// reference write, so Layout sees either the old set or the new one.
    /// </summary>
    public void RecalculateStrain() => GameBase.RunBackgroundThread(() => _strain = DifficultyCalculator.CalculateStrain(BeatmapManager.Current, global::osu_common.PlayModes.Osu)
        .Select(s => new KeyValuePair<string, float[]>(s.Key, s.Value.Select(v => (float)v).ToArray())).ToDictionary());

    bool SeekingAllowed
    {
        // Seeking needs every check below to pass on the current frame, ending with the plot
        // hovered and the left button held.
        get
        {
            // if disabled, think again
            if (!_allowSeek) return false;
            
            // if requires shift press which isn't being pressed, no seeking
            if (_allowSeekOnlyShift && !ImGui.IsKeyDown(ImGuiKey.ModShift)) return false;
            
            // if plot isn't hovered or left mouse action isn't allowed, no seeking
            if (!ImPlot.IsPlotHovered() || !ImGui.IsMouseDown(ImGuiMouseButton.Left)) return false;

            return true;
        }
    }

    public override void Layout()
    {
        // Checked first because First(), Max() and Average() below would throw on empty data.
        if (_strain.Count == 0 || _strain.First().Value.Length == 0)
        {
            ImGui.Text("Place some objects to see strain values!");
            return;
        }

        ImGui.Checkbox("Allow seeking", ref _allowSeek);
        ImGui.SameLine();
        ImGui.BeginDisabled(!_allowSeek);
        ImGui.Checkbox("Only allow seeking when Shift is held", ref _allowSeekOnlyShift);
        ImGui.EndDisabled();
        
        ImGui.Separator();

        foreach (var (mode, strains) in _strain)
        {
            ImGui.Text(mode);
            ImGui.SameLine();
            ImGui.Value("Peak", strains.Max(), "%.1f");
            ImGui.SameLine();
            ImGui.Value("Average", strains.Average());
        }
        
        ImGui.Separator();
        
        var availableRegion = ImGui.GetContentRegionAvail();

        // When BeginPlot returns false nothing is drawn, and EndPlot must then not be called.
        if (!ImPlot.BeginPlot("Strain Display", availableRegion, ImPlotFlags.NoTitle))
            return; // i could ignore this and do EndPlot() but... ugh
        
        ImPlot.SetupLegend(ImPlotLocation.NorthWest, ImPlotLegendFlags.Horizontal);
        // AutoFit rescales both axes to the data each frame, so x runs from 0 to the object count
        // minus one.
        ImPlot.SetupAxes("Total Objects", "Strain", ImPlotAxisFlags.AutoFit, ImPlotAxisFlags.AutoFit);
        foreach (var (key, plot) in _strain)
            ImPlot.PlotLine(key, ref plot[0], plot.Length);
        
        var mousePos = ImPlot.GetPlotMousePos();
        
        if (SeekingAllowed)
        {
            // Rounds to the nearest object index, e.g. a mouse x of 12.6 selects index 13.
            var index = (int)Math.Round(mousePos.X);
            var hitObjects = Editor.Instance.hitObjectManager.hitObjects;
            // Bounded by both lengths because the map can be edited after strain was last
            // calculated, making the two counts differ.
            if (index >= 0 && index < _strain.First().Value.Length && index < hitObjects.Count)
            {
                var hitObject = hitObjects[index];
                Editor.Instance.SelectSingle(hitObject);
                // Seeks to the object's start time minus AudioEngine.Offset, e.g. 1000 with an
                // offset of 20 seeks to 980.
                AudioEngine.seekTo(hitObject.StartTime - AudioEngine.Offset);
            }
        }
        
        // Pairs with the successful BeginPlot above and runs whether or not a seek happened.
        ImPlot.EndPlot();
    }
}
