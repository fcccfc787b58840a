/*
 * What the user options dialog (UserProfile) asks of a player: whether they are a game account, and
 * whether GeckoNet reports them online.
 */
using System.Linq;

namespace osu.Online.Drawable
{
    public partial class User
    {
        /// <summary>
        /// A player known to the server by id, not only by a name seen in chat.
        /// </summary>
        public bool IsOsu => Id > 0;

        public bool UsingGeckoNet => GameBase.Instance?.GeckoNet?.Users.Any(u => u.UserId == Id) == true;
    }
}
