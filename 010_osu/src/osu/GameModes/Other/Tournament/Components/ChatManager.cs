/*
 * The chat of the watched match on the tournament screen: the latest lines of the match's channel,
 * shown below the clients while ChatVisible (the tournament shows it instead of the team scores).
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Online.Social;

namespace osu.GameModes.Other.Tournament.Components
{
    internal sealed class ChatManager
    {
        private const int LINES = 6;

        /// <summary>
        /// The channel every match talks in.
        /// </summary>
        internal const string CHANNEL = @"#multiplayer";

        private readonly SpriteManager spriteManager = new SpriteManager(true);
        private readonly List<pText> lines = new List<pText>();
        private readonly float depth;
        private int shownCount = -1;

        internal bool ChatVisible;

        internal ChatManager(Tournament tournament, SpriteManager background, float depth)
        {
            this.depth = depth;
        }

        internal void Draw()
        {
            if (!ChatVisible)
                return;

            Channel channel;
            lock (ChatEngine.channels)
                channel = ChatEngine.channels.Find(c => c.Name == CHANNEL);

            int count = channel?.messageBuffer.Count ?? 0;
            if (count != shownCount)
                showLines(channel, count);

            spriteManager.Draw();
        }

        private void showLines(Channel channel, int count)
        {
            shownCount = count;
            spriteManager.RemoveRange(lines);
            lines.Clear();

            float top = TournamentLayout.ClientBoxLeft.Bottom / GameBase.WindowRatio + 4;
            lock (ChatEngine.channels)
            {
                for (int i = System.Math.Max(0, count - LINES); i < count; i++)
                {
                    Message message = channel.messageBuffer[i];
                    lines.Add(new pText(message.Name + @": " + message.Content, 10, new Vector2(10, top + lines.Count * 12), depth, true, message.Colour) { Field = FieldTypes.Window });
                }
            }

            spriteManager.Add(lines);
        }
    }
}
