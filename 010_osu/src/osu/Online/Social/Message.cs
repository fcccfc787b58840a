using Microsoft.Xna.Framework.Graphics;

namespace osu.Online.Social
{
    /// <summary>
    /// One line of chat: its text, who wrote it and the colour it shows in.
    /// </summary>
    internal class Message
    {
        internal readonly string Content;
        internal readonly string Name;
        internal readonly Color Colour;

        internal Message(string content, string name, Color colour)
        {
            Content = content;
            Name = name;
            Colour = colour;
        }
    }
}
