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

        internal bool IsPrivate => !Name.StartsWith("#");
    }
}
