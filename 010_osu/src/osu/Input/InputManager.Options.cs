using osu.Configuration;

namespace osu.Input
{
    internal static partial class InputManager
    {
        /// <summary>
        /// Called after a key is rebound; the rulesets read the bindings from ConfigManager, so the new key is stored at once.
        /// </summary>
        internal static void CheckBindings()
        {
            ConfigManager.SaveConfig();
        }
    }
}
