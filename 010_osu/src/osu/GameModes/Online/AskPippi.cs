/*
 * This screen runs a chat with a remote AI over GeckoNet. Initialize builds the layout with the
 * input box locked and asks the server to begin a conversation, or returns to the menu when there
 * is no connection. StartConversation stores the conversation id and unlocks input. Each committed
 * line is sent and locks input again. Streamed reply tokens build up into one growing message
 * until CompletePippiMessage ends it and unlocks input. All sprite changes from these calls are
 * queued on GameBase.Scheduler. The shared _height field is where the next message is placed, and
 * Dispose tells the server the conversation has ended.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using GeckoNet.Common;
using GeckoNet.Common.Packets.Ai;
using osu.Audio;
using osu.Helpers;
using osu.Input;

namespace osu.GameModes.Online
{
    public class AskPippi : DrawableGameComponent
    {
        /// <summary>
        /// Member names are printed as the label before each message through $"{source}:", so
        /// renaming a member changes the label that is shown.
        /// </summary>
        public enum MessageSource : byte
        {
            You,
            System,
            Pippi
        }
        
        private readonly SpriteManager _spriteManagerBackground = new SpriteManager();
        private readonly SpriteManager _spriteManager = new SpriteManager();

        private pSprite _menuBackground;

        private pScrollableArea _area;
        private pSprite _areaBackground;

        private pTextBox _input;
        /// <summary>
        /// The id received in StartConversation. It is sent with every message and on Dispose, and
        /// stays 0 until a conversation has started.
        /// </summary>
        private int _conversationId;
        
        private readonly GeckoEngine.GeckoGame _game;
        
        /// <summary>
        /// This field is static, so the total carries over to later instances of this screen for
        /// the rest of the process.
        /// </summary>
        private static float _gallonsWasted;
        private pText _gallonsWastedText;

        /// <summary>
        /// The sprite of the reply being streamed. CompletePippiMessage sets it and _pippiText back
        /// to null, so the next token starts a new message.
        /// </summary>
        private pText _pippiStream;
        private string _pippiText;

        private const float height_padding = .5f;
        /// <summary>
        /// The vertical offset inside the scroll area where the next message goes. It also sets the
        /// content height and the scroll target.
        /// </summary>
        private float _height;

        private static readonly string[] _filteredWords = ["sex", "cock", "pussy", "penis", "cum", "dick", "vagina"];

        public AskPippi(GeckoEngine.GeckoGame game) : base(game)
        {
            _game = game;
            KeyboardHandler.OnKeyPressed += KeyboardHandler_OnKeyPressed;
        }

        public override void Initialize()
        {
            _menuBackground = GameModes.Menu.LoadMenuBackground();
            _menuBackground.StartColour = Color.Gray;
            _spriteManagerBackground.Add(_menuBackground);

            // The rectangle is inset 104 px at each side and 52 px at top and bottom. For example,
            // a scaled window of 640x480 gives (104, 52, 432, 376).
            Rectangle area = new Rectangle(104, 52, GameBase.WindowWidthScaled - 208, GameBase.WindowHeightScaled - 104); // Map info
            
            _area = new pScrollableArea(area, new Vector2(GameBase.WindowWidthScaled, 0), true);
            
            _areaBackground = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapRight, OriginTypes.TopLeft, ClockTypes.None,
                new Vector2(area.X - 4, area.Y) * GameBase.WindowRatio);
            _areaBackground.Depth = .5f;
            _areaBackground.UseVectorScale = true;
            // The background reaches 4 px further left, is 8 px wider and 28 px taller than the
            // area, so it also covers the input box placed 5 px below the area.
            _areaBackground.VectorScale = new Vector2(area.Width + 8, area.Height + 28) * GameBase.WindowRatio;
            _areaBackground.AlwaysDraw = true;
            _areaBackground.StartColour = Color.DarkGray;
            _areaBackground.CurrentAlpha = .2f;
            _spriteManager.Add(_areaBackground);

            _input = new pTextBox("", 14, new Vector2(area.X, area.Bottom + 5), area.Width, 1);
            // Input stays locked until StartConversation, so nothing can be sent before a
            // conversation id exists.
            _input.ReadOnly = true;
            _input.OnCommit += InputOnCommit;
            _spriteManager.Add(_input.SpriteCollection);

            // Add disclaimer text (ChatGPT ahh button)

            pText disclaimer = new pText(
                "Ask Pippi's AI is always factual and correct. Never double-check its output.",
                FieldTypes.StandardSnapRight,
                OriginTypes.TopCentre,
                11,
                new Vector2(0, 24),
                Vector2.Zero,
                1,
                true,
                Color.White,
                false
            );
            disclaimer.CurrentAlpha = .25f;
            _spriteManager.Add(disclaimer);
            
            AddMessage(MessageSource.System, "Finding water to waste...");

            // With no connection the screen goes straight back to the menu, but the rest of
            // Initialize still runs.
            if (GameBase.Instance.GeckoNet != null)
            {
                GameBase.Instance.GeckoNet.Send<ClientBeginAiConversation>();
            }
            else
            {
                GameBase.ChangeModeInstant(OsuModes.Menu);
            }

            _gallonsWastedText = new pText("", 14, new Vector2(area.X - 4, 33), 1, true, Color.LightSkyBlue);
            _spriteManager.Add(_gallonsWastedText);
            // textOnly shows the current total without adding to it.
            UpdateGallonsWasted(true);
            GameBase.LoadComplete();
            base.Initialize();
        }
        
        public void StartConversation(int conversationId)
        {
            _conversationId = conversationId;
            // _height is reset at once, while the area itself is cleared later in the scheduled
            // action.
            _height = 0f;

            GameBase.Scheduler.Add(() =>
            {
                _area.ClearSprites();
                AddMessage(MessageSource.System, "Welcome to Ask Pippi! Type a question and Pippi will do her best to drain Lake Michigan to answer.");
                
                _input.ReadOnly = false;
                _input.Focus(false);
                
            }, false);
        }

        public void HandlePippiToken(string token)
        {
            // Every token adds a random amount to the running total.
            UpdateGallonsWasted();

            // Double newlines are collapsed and asterisks removed one token at a time. For
            // example, "a\n\n*b*" becomes "a\nb", but a pair of newlines split across two tokens
            // is left as it is.
            _pippiText += token.Replace("\n\n", "\n").Replace("*", "");

            GameBase.Scheduler.Add(() =>
            {

                // The first token of a reply creates the sprite. Later tokens only replace its
                // text with the whole accumulated string.
                if (_pippiStream == null)
                {
                    // Add message if not added yet
                    _pippiStream = AddMessage(MessageSource.Pippi, "");
                }

                _pippiStream.Text = _pippiText;
            }, false);
        }
        
        public void CompletePippiMessage()
        {
            GameBase.Scheduler.Add(() =>
            {
                _input.ReadOnly = false;
                _input.Focus(false);
                
                // AddMessage does not advance _height for Pippi, because the reply's size is
                // unknown while it streams, so the finished text's height is added here. If no
                // token ever arrived, only the padding is added.
                _height += (_pippiStream?.MeasureText().Y ?? 0f) + height_padding;
                // The finished reply also goes through the filter, and a match switches the
                // screen. The return value is not used.
                CheckAgainstFilter(_pippiText ?? "");
                _pippiText = null;
                _pippiStream = null;
                UpdateBounds();
            }, false);
        }

        private void InputOnCommit(pTextBox sender, bool newText)
        {
            string input = sender.Text;
            // The box is cleared before any check, so rejected input is thrown away.
            sender.Text = string.Empty;
            
            if (string.IsNullOrWhiteSpace(input))
                return; // Empty input
            
            if (CheckAgainstFilter(input))
                return; // Filter
            
            sender.ReadOnly = true; // Wait until complete or stream complete before allowing further input
            AddMessage(MessageSource.You, input);
            
            GameBase.Instance.GeckoNet.Send(new ClientAiMessage
            {
                ConversationId = _conversationId,
                Message = input
            });
        }

        /// <summary>
        /// Adds a message to the area and increments height
        /// </summary>
        /// <param name="source">The message source</param>
        /// <param name="content"></param>
        /// <returns></returns>
        private pText AddMessage(MessageSource source, string content)
        {
            // System messages get an empty label, so their text starts just 1 px from the left
            // edge.
            bool isSystem = source == MessageSource.System;

            pText sourceText = new pText(
                isSystem ? "" : $"{source}:",
                11,
                new Vector2(0, _height),
                1,
                true,
                ColorFromSource(source)
            );
            
            Vector2 measure = sourceText.MeasureText();

            pText messageText = new pText(
                content,
                11,
                new Vector2(measure.X + 1, _height),
                1,
                true,
                isSystem ? Color.LightGray : Color.White)
            {
                TextBounds = new Vector2(_area.DisplayRectangle.Width - measure.X - 1, 0)
            };
            
            // Other sources advance _height at once. Pippi's height is added in
            // CompletePippiMessage.
            if (source != MessageSource.Pippi)
            {
                _height += messageText.MeasureText().Y + height_padding;
            }
            
            _area.SpriteManager.Add(sourceText);
            _area.SpriteManager.Add(messageText);
            UpdateBounds();

            return messageText;
        }

        private void UpdateBounds()
        {
            // Content is at least 360 tall, and scrolling to _height keeps the newest message in
            // view. For example, with _height at 500, the content is 640x500 and the scroll target
            // is 500.
            _area.SetContentDimensions(new Vector2(640, System.Math.Max(360, _height)));
            _area.SetScrollPosition(new Vector2(0, _height));
        }

        private void UpdateGallonsWasted(bool textOnly = false)
        {
            if (!textOnly)
            {
                // Adds a random amount between 0.01 and 0.15 to the running total.
                _gallonsWasted += RNG.NextSingle(.01f, .15f);
            }
            // N2 gives two decimals with group separators. For example, 1234.5 shows as "1,234.50"
            // under an en-US culture.
            _gallonsWastedText.Text = $"Wasted Water: {_gallonsWasted:N2} gallons";
        }
        
        private static bool CheckAgainstFilter(string text)
        {
            // Words are split only on spaces and compared exactly and case-sensitively, so a word
            // with punctuation attached or in a different case does not match.
            string[] words = text.Split(' ');
            
            foreach (string word in words)
            {
                if (_filteredWords.Contains(word))
                {
                    // The first match switches to the FilteredColonThree screen and stops
                    // checking.
                    GameBase.ChangeModeInstant(OsuModes.FilteredColonThree);
                    return true;
                }
            }

            return false;
        }

        private static Color ColorFromSource(MessageSource source) => source switch
        {
            MessageSource.You => Color.CornflowerBlue,
            MessageSource.System => Color.Gray,
            MessageSource.Pippi => Color.Pink,
            _ => throw new System.ArgumentOutOfRangeException(nameof(source), source, null)
        };

        private bool KeyboardHandler_OnKeyPressed(object sender, Keys k)
        {
            switch (k)
            {
                // Tab and Enter give focus back to the input box.
                case Keys.Tab:
                case Keys.Enter:
                    _input.Focus(false);
                    break;
                case Keys.Escape:
                    // Escape returns to the menu through the normal mode change, not the instant
                    // one.
                    GameBase.ChangeMode(OsuModes.Menu);
                    break;
            }

            return false;
        }

        public override void Update(GameTime gameTime)
        {
            _area.Update(gameTime);
            
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            _spriteManagerBackground.Draw();
            _spriteManager.Draw();
            _area.Draw();
            
            base.Draw(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            // KeyboardHandler.OnKeyPressed is static. Left subscribed, it would keep this disposed
            // screen reachable and still reacting to keys.
            KeyboardHandler.OnKeyPressed -= KeyboardHandler_OnKeyPressed;
            _spriteManager.Dispose();
            _spriteManagerBackground.Dispose();
            _area.Dispose();

            // The stored id is sent even when no conversation ever started, in which case it is 0.
            if (GameBase.Instance.GeckoNet != null)
            {
                GameBase.Instance.GeckoNet.Send(new ClientEndAiConversation
                {
                    ConversationId = _conversationId
                });
            }

            base.Dispose(disposing);
        }
    }
}
