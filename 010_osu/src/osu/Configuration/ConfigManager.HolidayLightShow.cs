/*
 * The settings typed by the holiday light show's own enums.
 */
using osu.GameModes.Menus;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Helpers;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static HolidayLightShow.HolidayPreviewStyle sHolidayLightShowStyle = HolidayLightShow.HolidayPreviewStyle.Disabled;
    }
}
