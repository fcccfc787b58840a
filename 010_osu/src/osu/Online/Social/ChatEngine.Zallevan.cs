using osu.Online.Drawable;
using osu_common.Bancho.Objects;
using Zallevan.Multiplayer.Common.Packets.Chat;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        /// <summary>
        /// Files a line from the multiplayer server like a bancho one; an action line reads "* name text".
        /// </summary>
        internal static void HandleMessage(ServerChannelMessage message, User sender)
        {
            string text = message.Message.IsAction ? "* " + sender.Name + " " + message.Message.Content : message.Message.Content;
            HandleMessage(new bMessage(sender.Name, message.Message.ChannelName, text));
        }
    }
}
