using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.Notifications;
using osu.Online.Drawable;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        internal static readonly List<Channel> channels = new List<Channel>();
        internal static readonly List<int> Friends = new List<int>();

        /// <summary>
        /// Adds a channel the server offers or the player opens, once.
        /// </summary>
        internal static Channel AddChannel(Channel channel)
        {
            lock (channels)
            {
                Channel existing = channels.Find(c => c.Name == channel.Name);
                if (existing != null)
                    return existing;

                channels.Add(channel);
                return channel;
            }
        }

        /// <summary>
        /// Sends a line to a channel or, for a channel named after a user, to that user alone.
        /// </summary>
        internal static void SendMessage(Channel channel, string text)
        {
            BanchoClient.SendRequest(channel.IsPrivate ? RequestType.Osu_SendIrcMessagePrivate : RequestType.Osu_SendIrcMessage,
                new bMessage(null, channel.Name, text));

            lock (channels)
                channel.messageBuffer.Add(new Message(text, ConfigManager.sUsername.Value, Color.White));
        }

        /// <summary>
        /// Files a received line under its channel; a private line goes to the sender's conversation
        /// and is announced, as is a line that names the player while sChatHighlightName is set; the ticker shows each.
        /// </summary>
        internal static void HandleMessage(bMessage message)
        {
            if (message.target == ChannelReplay)
            {
                GameBase.Scheduler.Add(() => StreamingManager.HandleReplayLine(message.sender, message.message));
                return;
            }

            bool isPrivate = !message.target.StartsWith("#");
            Channel channel = AddChannel(new Channel(isPrivate ? message.sender : message.target));

            lock (channels)
                channel.messageBuffer.Add(new Message(message.message, message.sender, isPrivate ? Color.Pink : Color.White));

            string name = ConfigManager.sUsername.Value;
            bool named = ConfigManager.sChatHighlightName && name.Length > 0 && message.message.IndexOf(name, System.StringComparison.OrdinalIgnoreCase) >= 0;
            if (isPrivate || named)
                GameBase.Scheduler.Add(() => NotificationManager.ShowMessage(message.sender + ": " + message.message, Color.Purple, 5000));
            if (ConfigManager.sTicker)
                GameBase.Scheduler.Add(() => showTicker(message.sender + ": " + message.message));
        }

        internal static void CheckFriend(User user)
        {
            user.IsFriend = Friends.Contains(user.Id);
        }

        /// <summary>
        /// Notes in a private conversation that its user has gone.
        /// </summary>
        internal static void HandleUserQuit(int userId, QuitNewState state)
        {
            User user = UsersManager.GetUserById(userId, false);
            if (user == null)
                return;

            lock (channels)
                channels.Find(c => c.Name == user.Name)?.messageBuffer.Add(new Message(user.Name + " has left.", string.Empty, Color.LightGray));
        }

        internal static void ResetUsers()
        {
            lock (channels)
                channels.Clear();
        }
    }
}
