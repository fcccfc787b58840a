/*
 * Registers the "Map Information" editor extension and creates its MapInformationWindow. When the
 * editor reports a save while the window exists, it schedules a difficulty job for the current
 * map. That job uses the current Player mode and no mods. The window's hint text tells users to
 * save for exactly this reason.
 */
using GeckoEngine.Gui.Components;
using GeckoEngine.Logging;
using GeckoEngine.Logging.Backends;
using Hexa.NET.ImGui;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.Jobs;
using osu.Audio;
using GeckoEngine;
using osu_common;
using osu.Gui.Components;
using GeckoEngine.Gui;
using osu.GameModes.Play;
using RetroGecko.PluginSdk.Editor;

namespace osu.GameModes.Edit.Extensions.Builtin.MapInformation;

public class MapInformationExtension(GameBase gameBase) : EditorExtension(gameBase)
{
    public override string ExtensionName => "Map Information";
    protected override WindowComponent CreateExtensionWindow()
    {
        return new MapInformationWindow(GameBase);
    }

    public override void HandleEvent(EditorEvent type)
    {
        // The HasWindow check means saving with this extension's window never created schedules no
        // job.
        if (type == EditorEvent.Saved && HasWindow)
        {
            // save time for a bit
            DifficultyCalculator.ScheduleJobForCurrentMap(Player.Mode, Mods.None);
        }
    }
}
