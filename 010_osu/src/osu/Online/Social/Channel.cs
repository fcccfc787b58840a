using System.Collections.Generic;

namespace osu.Online.Social
{
    /// <summary>
    /// A chat channel (a name starting with #) or a private conversation with one user, and its messages.
    /// </summary>
    internal class Channel
    {
        internal readonly string Name;
        internal readonly List<Message> messageBuffer = new List<Message>();

        internal Channel(string name)
        {
            Name = name;
        }

        /// <summary>
        /// A channel the multiplayer server lists, with its icon, description and how many are in it.
        /// </summary>
        internal Channel(string icon, string name, string description, int userCount) : this(name)
        {
            Icon = icon;
            Description = description;
            UserCount = userCount;
        }

        internal readonly string Icon;
        internal readonly string Description;
        internal readonly int UserCount;

        internal bool IsPrivate => !Name.StartsWith("#");
    }
}
