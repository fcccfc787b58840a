/*
 * Adds a strain-display window to the editor. When the editor reports a change while that window
 * is open, it asks the window to recalculate its strain.
 */
using GeckoEngine.Gui.Components;
using osu.GameplayElements.Beatmaps;
using osu.Input.Handlers;
using RetroGecko.PluginSdk.Editor;

namespace osu.GameModes.Edit.Extensions.Builtin.StrainDisplay
{
    public class StrainDisplayExtension : EditorExtension
    {
        public StrainDisplayExtension(GameBase gameBase) : base(gameBase)
        {
        }

        public override string ExtensionName => "Strain Display";

        protected override WindowComponent CreateExtensionWindow()
        {
            return new StrainDisplayWindow(GameBase);
        }

        public override void HandleEvent(EditorEvent type)
        {
            // HasWindow is checked first because GetActiveWindow throws when no window is open.
            if (type == EditorEvent.Changed && HasWindow)
            {
                GetActiveWindow<StrainDisplayWindow>().RecalculateStrain();
            }
        }
    }
}
