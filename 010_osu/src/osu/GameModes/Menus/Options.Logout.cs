/*
 * Logging out from the options screen: the bancho connection is dropped and the saved name and password are
 * forgotten, as the login screen's log-out button does.
 */
using osu.Configuration;
using osu.Online;

namespace osu.GameModes.Menus
{
    public partial class Options
    {
        internal void PerformLogout()
        {
            BanchoClient.DisconnectImmediately();
            ConfigManager.sUsername = string.Empty;
            ConfigManager.sPassword = string.Empty;
        }
    }
}
