using osu.Configuration;

namespace osu.Constants
{
    /// <summary>
    /// Web pages of the server the client talks to; {0} is filled in by the caller.
    /// </summary>
    internal static class Urls
    {
        internal static string USER_PROFILE => ConfigManager.sWebHost + "/u/{0}";
        internal static string USER_RANKING => ConfigManager.sWebHost + "/rankings/{0}";
        internal static string USER_GET_AVATAR => ConfigManager.sWebHost + "/a/{0}";
    }
}
