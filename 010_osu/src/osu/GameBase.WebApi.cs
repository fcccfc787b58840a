/*
 * GameBase member for the web API's status: the overlay in the corners that shows a request waiting or the connection failing.
 */
using osu.Online;

namespace osu
{
    public partial class GameBase
    {
        internal static OnlineStatusOverlay OnlineStatus;
    }
}
