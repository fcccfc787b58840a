/*
 * The chat actions other parts ask for: from the user options dialog (UserProfile) a private
 * conversation with a player and adding or removing them as a friend; from Discord joining a match.
 */
using osu.GameModes.Online;
using osu.Online.Drawable;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        /// <summary>
        /// Opens (or finds) the private conversation named after the user and shows it in the console, its line taking the keys.
        /// </summary>
        internal static void StartChat(User user)
        {
            currentChannel = AddChannel(new Channel(user.Name));
            IsVisible = true;
            input.Focus(false);
        }

        internal static void ToggleFriend(User user, bool friend)
        {
            Friends.Remove(user.Id);
            if (friend)
                Friends.Add(user.Id);
            CheckFriend(user);
        }

        /// <summary>
        /// Joins the match given by id and password as text, as a Discord join secret carries them.
        /// </summary>
        internal static void JoinGame(string matchId, string password)
        {
            if (int.TryParse(matchId, out int id))
                Lobby.JoinMatch(id, password);
        }
    }
}
