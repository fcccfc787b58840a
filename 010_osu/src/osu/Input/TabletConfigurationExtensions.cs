/*
 * Builds a TabletConfiguration from saved settings, always with tip pressure and with an input
 * area only when an area size is saved.
 */
using GeckoEngine.Input.Drivers.Tablet;
using OpenTabletDriver.Plugin;
using osu.Configuration;

namespace osu.Input
{
    public static class TabletConfigurationExtensions
    {
        public static TabletConfiguration FromConfigManager()
        {
            Area? inputArea = null;

            // Only a size of exactly zero in both components leaves the area null, and a size with
            // a single zero component still builds an area.
            if (ConfigManager.gTabletAreaSize != System.Numerics.Vector2.Zero)
            {
                inputArea = new(
                    ConfigManager.gTabletAreaSize.X,
                    ConfigManager.gTabletAreaSize.Y,
                    ConfigManager.gTabletAreaPosition,
                    ConfigManager.gTabletAreaRotation
                );
            }

            return new()
            {
                InputArea = inputArea,
                TipPressure = ConfigManager.gTabletTipPressure,
            };
        }
    }
}
