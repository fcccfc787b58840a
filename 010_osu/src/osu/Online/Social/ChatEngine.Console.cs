/*
 * The chat console over every screen: F8 shows or hides it, F9 lets it fill the screen. It shows the
 * channels (a click picks one), the last lines of the picked channel, the players online (a click on
 * another player opens their options: watch, chat, friend, bell) and a line to type in; Enter sends the line.
 * While it is hidden, the chat ticker (sTicker) shows each new line for a while in one line at the bottom.
 * With sAutoChatHide it hides itself in play while the objects come.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Play;
using osu.GameplayElements.Events;
using osu.GameplayElements.HitObjects;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using osu.Online.Drawable;

namespace osu.Online.Social
{
    internal static partial class ChatEngine
    {
        private const int LINE_HEIGHT = 14;

        private static Channel currentChannel;
        private static pTextBox input;
        private static readonly List<pSprite> consoleSprites = new List<pSprite>();
        private static string shownState;
        private static pText ticker;

        internal static void Initialize()
        {
            input = new pTextBox(string.Empty, 12, new Vector2(0, 462), 470, 0.97f);
            input.OnCommit += delegate
            {
                if (currentChannel == null || input.Text.Length == 0)
                    return;
                SendMessage(currentChannel, input.Text);
                input.Text = string.Empty;
            };

            KeyboardHandler.OnKeyPressed += (sender, k) =>
            {
                switch (k)
                {
                    case Keys.F8:
                        IsVisible = !IsVisible;
                        break;
                    case Keys.F9:
                        IsFullVisible = !IsFullVisible;
                        IsVisible |= IsFullVisible;
                        break;
                    default:
                        return false;
                }

                if (IsVisible)
                    input.Focus(false);
                else
                    input.Blur();
                return true;
            };
        }

        private static void showTicker(string line)
        {
            if (IsVisible)
                return;
            if (ticker != null)
                spriteManager.Remove(ticker);
            ticker = new pText(line, 12, new Vector2(2, 466), 0.96f, false, Color.White) { BackgroundColour = new Color(0, 0, 0, 160) };
            ticker.FadeOut(500, EasingTypes.None, 5000);
            spriteManager.Add(ticker);
        }

        /// <summary>
        /// Shows the console again when a line, channel or player came or went since the last frame.
        /// </summary>
        internal static void Update()
        {
            List<User> online;
            lock (UsersManager.Users)
                online = UsersManager.Users.FindAll(u => u.Connected);

            // sAutoChatHide: hidden in play while its objects come, shown in its breaks and pause (or fail) menu, before the first object and after the last
            List<HitObject> objects = GameBase.Mode == OsuModes.Play ? Player.Instance?.hitObjectManager?.hitObjects : null;
            bool visible = IsVisible && !(ConfigManager.sAutoChatHide && objects != null && objects.Count > 0 && !EventManager.BreakMode && !Player.Paused &&
                                          AudioEngine.Time >= objects[0].StartTime && AudioEngine.Time <= objects[objects.Count - 1].EndTime);

            string state;
            lock (channels)
            {
                if (currentChannel == null || !channels.Contains(currentChannel))
                    currentChannel = channels.Count > 0 ? channels[0] : null;
                state = $"{visible}{IsFullVisible}{channels.Count}{currentChannel?.Name}{currentChannel?.messageBuffer.Count}" +
                        string.Join(",", online.ConvertAll(u => u.Name + (u == StreamingManager.CurrentlySpectating ? "*" : string.Empty)));
            }

            if (state == shownState)
                return;
            shownState = state;

            spriteManager.RemoveRange(consoleSprites);
            consoleSprites.Clear();
            if (!visible)
                return;

            int top = IsFullVisible ? 0 : 300;
            consoleSprites.Add(new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0, top), 0.95f, true,
                new Color(0, 0, 0, 200)) { VectorScale = new Vector2(640, 480 - top), UseVectorScale = true });

            lock (channels)
            {
                float x = 2;
                foreach (Channel channel in channels)
                {
                    Channel picked = channel;
                    pText tab = new pText(channel.Name, 12, new Vector2(x, top + 2), 0.96f, true, channel == currentChannel ? Color.YellowGreen : Color.LightGray);
                    tab.IsClickable = true;
                    tab.OnClick += delegate { currentChannel = picked; input.Focus(false); };
                    consoleSprites.Add(tab);
                    x += tab.MeasureText().X + 10;
                }

                if (currentChannel != null)
                {
                    List<Message> buffer = currentChannel.messageBuffer;
                    int lines = (480 - top - 40) / LINE_HEIGHT;
                    for (int i = System.Math.Max(0, buffer.Count - lines), y = top + 20; i < buffer.Count; i++, y += LINE_HEIGHT)
                        consoleSprites.Add(new pText(buffer[i].Name + ": " + buffer[i].Content, 12, new Vector2(2, y), 0.96f, true, buffer[i].Colour));
                }
            }

            for (int i = 0; i < online.Count; i++)
            {
                User user = online[i];
                pText name = new pText(user.Name + (user == StreamingManager.CurrentlySpectating ? " (watching)" : string.Empty), 12,
                    new Vector2(480, top + 20 + i * LINE_HEIGHT), 0.96f, true, user == GameBase.User ? Color.YellowGreen : Color.White);
                if (user != GameBase.User)
                {
                    name.IsClickable = true;
                    name.OnClick += delegate { UserProfile.DisplayProfileFor(user); };
                }
                consoleSprites.Add(name);
            }

            consoleSprites.AddRange(input.SpriteCollection);
            spriteManager.Add(consoleSprites);
        }
    }
}
