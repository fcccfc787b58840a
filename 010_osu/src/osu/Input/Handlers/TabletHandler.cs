using GeckoEngine;
using GeckoEngine.Input.Drivers.Tablet;
using osu.Input;

namespace osu.Input.Handlers
{
    internal static class TabletHandler
    {
        /// <summary>
        /// Registers the tablet driver; false when no tablet answers.
        /// </summary>
        internal static bool InitialiseTablet()
        {
            InputManager.UnregisterDriver<OpenTabletDriverDriver>();
            return InputManager.RegisterDriver(new OpenTabletDriverDriver(GameBase.Instance, TabletConfigurationExtensions.FromConfigManager()));
        }
    }
}
