/*
 * Passes the game to the OsuDirect base constructor and adds no behaviour of its own.
 */
using osu.Helpers;

namespace osu.Online.P2P
{
    class P2PDirect : OsuDirect
    {
        public P2PDirect(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            
        }
    }
}
