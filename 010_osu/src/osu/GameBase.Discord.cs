/*
 * Discord rich presence: started with the game, fed by every status the client sends to bancho.
 * With no Discord running the client just does not connect.
 */
using osu.Online;

namespace osu
{
    public partial class GameBase
    {
        internal static DiscordStatusManager Discord;

        private static void initializeDiscord()
        {
            Discord = new DiscordStatusManager();
            Discord.Enable();
        }
    }
}
