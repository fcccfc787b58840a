/*
 * Runs what a Discord join or spectate request asks for once bancho is connected, since the request can
 * arrive while the client is still logging in (Discord may have started it).
 */
using System;

namespace osu.Online
{
    internal sealed partial class DiscordStatusManager
    {
        private const int connect_wait_tries = 30;

        /// <summary>
        /// Runs the action on the game thread as soon as bancho is connected, looking again every second.
        /// </summary>
        private void runAfterConnect(Action action, int tries)
        {
            if (BanchoClient.Connected)
                GameBase.Scheduler.Add(action);
            else if (tries < connect_wait_tries)
                GameBase.Scheduler.AddDelayed(() => runAfterConnect(action, tries + 1), 1000);
        }
    }
}
