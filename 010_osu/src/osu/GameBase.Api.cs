/*
 * The server's web API as the logged-in user sees it.
 */
using osu.Configuration;
using Titanic.API;

namespace osu
{
    public partial class GameBase
    {
        internal static ApiClient API => new ApiClient(ConfigManager.sWebHost, User.Id, User.Name);
    }
}
