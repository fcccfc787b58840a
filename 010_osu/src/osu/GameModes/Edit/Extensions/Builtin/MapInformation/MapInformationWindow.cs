/*
 * Editor-only ImGui panel that shows timing and difficulty values for the current beatmap.
 * BeforeLayout refreshes the formatted audio time string only on frames where
 * SixtyFramesPerSecondFrame is set. Layout reads the tick time, BPM, slider velocity and star
 * ratings directly on every call. The star ratings come from the beatmap object and are not
 * computed here. MapInformationExtension schedules a difficulty job on save, which is why the
 * panel tells users to save.
 */
using GeckoEngine;
using osu.Audio;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using Hexa.NET.ImGui;
using osu.GameplayElements.HitObjects.Osu;
using GeckoEngine.Gui;
using GeckoEngine.Gui.Components;
using osu.Gui.Components;

namespace osu.GameModes.Edit.Extensions.Builtin.MapInformation;

internal class MapInformationWindow(GeckoGame game) : WindowComponent(game), IRestrictToMode
{
    /// <summary>
    /// The window title follows whichever beatmap is current, using its filename.
    /// </summary>
    public override string Title => BeatmapManager.Current.Filename;
    public OsuModes RestrictToMode => OsuModes.Edit;

    /// <summary>
    /// Shown until the first frame on which BeforeLayout refreshes it.
    /// </summary>
    private string _timeFormatted = "...";

    public override void BeforeLayout()
    {
        // only update every 60 frames
        if (!GameBase.SixtyFramesPerSecondFrame)
            return;

        // Cached so the formatted string is rebuilt only on flagged frames, while the raw tick
        // value below is read on every layout.
        _timeFormatted = $"Current Audio Time: {AudioEngine.TimeFormatted}";
    }
    
    public override void Layout()
    {
        var beatmap = BeatmapManager.Current;
        
        ImGui.SeparatorText("Timing");
        ImGui.Text(_timeFormatted);
        ImGui.Value("Current Audio Time (ticks)", AudioEngine.Time);
        ImGui.Value("BPM", (float)AudioEngine.beatPerMinute);
        // Velocity is looked up at the current audio time through the editor's hit object manager,
        // so it tracks timing changes as playback moves.
        ImGui.Value("Slider Velocity", (float)Editor.Instance.hitObjectManager.SliderVelocityAt(AudioEngine.Time));

        ImGui.SeparatorText("Beatmap Difficulty");
        ImGuiEXT.HintText("To recalculate star ratings, save the map.");
        // "%.2f*" prints two decimals followed by a star, e.g. 5.2345 becomes "5.23*".
        ImGui.Value("Star Rating", (float)beatmap.DifficultyStars, "%.2f*");
        ImGui.Value("Star Rating (eyup)", (float)beatmap.DifficultyEyupStars, "%.2f*");
    }
}
