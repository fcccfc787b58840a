/*
 * The settings typed by the pp counter's, the holiday light show's and the menu bar renderer's
 * own enums.
 */
using osu.GameModes.Menus;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Helpers;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static Bindable<PPCounterPosition> sPPCounterPosition = PPCounterPosition.TopRight;
        internal static HolidayLightShow.HolidayPreviewStyle sHolidayLightShowStyle = HolidayLightShow.HolidayPreviewStyle.Disabled;
        internal static CrossMenuBarBackgroundRenderer.CrossMenuBarRendererD3DFallback sUseCrossMenuBarRendererD3DFallback = CrossMenuBarBackgroundRenderer.CrossMenuBarRendererD3DFallback.NotChecked;
    }
}
