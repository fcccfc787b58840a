/*
 * Spectating as the player sees it through the chat: whom the player watches and who watches the player
 * (kept by the StreamingManager), the names of the watchers, and the replay channel, where a play that
 * someone watches sends its replay frames and its sync, skip and end marks as raw lines.
 */
using System.Collections.Generic;
using osu.GameModes.Play;
using osu.Online.Drawable;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        internal const string ChannelReplay = @"#spectator";

        /// <summary>
        /// Whether the chat is shown over the screen, and whether it fills it.
        /// </summary>
        internal static bool IsVisible;
        internal static bool IsFullVisible;

        internal static string watchTarget => StreamingManager.CurrentlySpectating?.Name ?? string.Empty;

        internal static bool StreamMyReplay
        {
            get
            {
                lock (StreamingManager.Spectators)
                    return StreamingManager.Spectators.Count > 0;
            }
        }

        internal static List<string> ReplayNames
        {
            get
            {
                lock (StreamingManager.Spectators)
                    return StreamingManager.Spectators.ConvertAll(id => UsersManager.GetUserById(id, false)?.Name ?? id.ToString());
            }
        }

        /// <summary>
        /// The name a chat name (spaces written as underscores) stands for.
        /// </summary>
        internal static string UserToActual(string name)
        {
            return UsersManager.GetUserByNameEx(name)?.Name ?? name.Replace('_', ' ');
        }

        /// <summary>
        /// Starts watching the named player, or stops watching for an empty name, and tells the server.
        /// </summary>
        internal static void SetWatching(string name)
        {
            if (string.IsNullOrEmpty(name))
                StreamingManager.StopSpectating(false);
            else
                StreamingManager.StartSpectating(UsersManager.GetUserByNameEx(name));
        }

        /// <summary>
        /// Sets whom the player watches without telling the server.
        /// </summary>
        internal static void SetWatchingRaw(string name)
        {
            StreamingManager.CurrentlySpectating = string.IsNullOrEmpty(name) ? null : UsersManager.GetUserByNameEx(name);
            if (StreamingManager.CurrentlySpectating == null)
                StreamingManager.LastFrame = null;
        }

        /// <summary>
        /// Sends a line to a channel without showing it in the chat.
        /// </summary>
        internal static void SendMessageRaw(string channel, string text)
        {
            BanchoClient.SendRequest(RequestType.Osu_SendIrcMessage, new bMessage(null, channel, text));
        }

        internal static void SendNowPlaying()
        {
            BanchoClient.UpdateStatus();
        }

        internal static void SendSpectateSync()
        {
            if (StreamMyReplay)
                SendMessageRaw(ChannelReplay, @"SYNC|" + Player.StreamSyncPoint);
        }

        internal static void SendSpectateSkip()
        {
            if (StreamMyReplay)
                SendMessageRaw(ChannelReplay, @"SKIP");
        }

        /// <summary>
        /// Sends the frames the play has not sent yet, then the end of the play.
        /// </summary>
        internal static void SendSpectateEnd(Player player)
        {
            if (!StreamMyReplay)
                return;
            player.PurgeReplayData();
            SendMessageRaw(ChannelReplay, @"END");
        }
    }
}
