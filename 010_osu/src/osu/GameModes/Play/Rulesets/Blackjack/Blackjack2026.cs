using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using frmBlackJack = Blackjack.frmBlackJack;

namespace osu.GameModes.Play.Rulesets.Blackjack
{
    /// <summary>
    /// The 2026 blackjack table behind OsuModes.Blackjack: the 2017 game's rules (five-card hands, the dealer draws to 17)
    /// drawn with the game's sprites; wins, losses and pushes are kept in the GaldaRex database.
    /// </summary>
    internal class Blackjack2026 : DrawableGameComponent
    {
        private const int MAX_CARDS = 5;
        private static readonly string[] rankNames = { "", "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
        private static readonly string[] suitNames = { "♠", "♥", "♦", "♣" };

        private readonly List<int> deck = new List<int>();
        internal readonly List<int> PlayerCards = new List<int>();
        internal readonly List<int> DealerCards = new List<int>();
        internal bool HandOver;

        private SpriteManager spriteManager;
        private readonly List<pSprite> cardSprites = new List<pSprite>();
        private pText playerTotal, dealerTotal, result, tally;
        private pButton draw, fold, deal;
        private BackButton backButton;

        internal Blackjack2026(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            KeyboardHandler.OnKeyRepeat += onKey;
            spriteManager = new SpriteManager(true);

            pSprite felt = new pSprite(GameBase.WhitePixel, FieldTypes.StandardSnapCentre, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0, true, new Color(16, 80, 40));
            felt.VectorScale = new Vector2(GameBase.WindowWidth, GameBase.WindowHeight) * 1.6f;
            spriteManager.Add(felt);

            spriteManager.Add(new pText("Dealer", 20, new Vector2(40, 40), 0.5f, true, Color.White));
            spriteManager.Add(new pText("You", 20, new Vector2(40, 230), 0.5f, true, Color.White));
            dealerTotal = new pText(string.Empty, 20, new Vector2(140, 40), 0.5f, true, Color.Yellow);
            playerTotal = new pText(string.Empty, 20, new Vector2(140, 230), 0.5f, true, Color.Yellow);
            result = new pText(string.Empty, 24, new Vector2(40, 380), 0.5f, true, Color.White);
            tally = new pText(string.Empty, 14, new Vector2(40, 415), 0.5f, true, Color.LightGray);
            spriteManager.Add(dealerTotal);
            spriteManager.Add(playerTotal);
            spriteManager.Add(result);
            spriteManager.Add(tally);

            draw = new pButton("Draw", new Vector2(400, 380), new Vector2(100, 30), 0.6f, Color.CornflowerBlue, (s, e) => DrawCard());
            fold = new pButton("Fold", new Vector2(510, 380), new Vector2(100, 30), 0.6f, Color.IndianRed, (s, e) => Fold());
            deal = new pButton("Deal", new Vector2(455, 420), new Vector2(100, 30), 0.6f, Color.DarkGoldenrod, (s, e) => Deal());
            spriteManager.Add(draw.SpriteCollection);
            spriteManager.Add(fold.SpriteCollection);
            spriteManager.Add(deal.SpriteCollection);

            backButton = new BackButton(delegate { GameBase.ChangeMode(OsuModes.Special); });
            spriteManager.Add(backButton.SpriteCollection);

            Deal();
            base.Initialize();
            GameBase.LoadComplete();
        }

        /// <summary>
        /// Shuffles a full deck and deals two cards each; the dealer's second card lies face down.
        /// </summary>
        internal void Deal()
        {
            deck.Clear();
            for (int card = 4; card < 14 * 4; card++)
                deck.Add(card);
            for (int i = deck.Count - 1; i > 0; i--)
            {
                int j = GameBase.random.Next(i + 1);
                (deck[i], deck[j]) = (deck[j], deck[i]);
            }

            PlayerCards.Clear();
            DealerCards.Clear();
            HandOver = false;
            result.Text = string.Empty;
            drawTo(PlayerCards);
            drawTo(PlayerCards);
            drawTo(DealerCards);
            drawTo(DealerCards);
            refresh();
        }

        /// <summary>
        /// The player takes a card; going over 21 ends the hand for the dealer.
        /// </summary>
        internal void DrawCard()
        {
            if (HandOver || PlayerCards.Count >= MAX_CARDS)
                return;

            drawTo(PlayerCards);
            if (frmBlackJack.HandTotal(PlayerCards) > 21)
                endHand(false, "Bust! You went over 21.");
            else
                refresh();
        }

        /// <summary>
        /// The player stands: the dealer draws to 17 and the higher hand at 21 or under wins.
        /// </summary>
        internal void Fold()
        {
            if (HandOver)
                return;

            while (frmBlackJack.HandTotal(DealerCards) < 17 && DealerCards.Count < MAX_CARDS)
                drawTo(DealerCards);

            int player = frmBlackJack.HandTotal(PlayerCards);
            int dealer = frmBlackJack.HandTotal(DealerCards);
            if (dealer > 21)
                endHand(true, "The dealer went bust. You win!");
            else if (player > dealer)
                endHand(true, "You win!");
            else if (player < dealer)
                endHand(false, "The dealer wins.");
            else
                endHand(null, "Push: nobody wins.");
        }

        private void endHand(bool? playerWon, string message)
        {
            HandOver = true;
            if (playerWon == true)
                GaldaRexDatabase.Blackjack2026PlayerWins++;
            else if (playerWon == false)
                GaldaRexDatabase.Blackjack2026DealerWins++;
            else
                GaldaRexDatabase.Blackjack2026Ties++;
            result.Text = message;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            refresh();
        }

        private void drawTo(List<int> hand)
        {
            hand.Add(deck[deck.Count - 1]);
            deck.RemoveAt(deck.Count - 1);
        }

        private void refresh()
        {
            foreach (pSprite p in cardSprites)
                spriteManager.Remove(p);
            cardSprites.Clear();

            for (int i = 0; i < PlayerCards.Count; i++)
                addCard(PlayerCards[i], new Vector2(40 + i * 90, 270), true);
            for (int i = 0; i < DealerCards.Count; i++)
                addCard(DealerCards[i], new Vector2(40 + i * 90, 80), i != 1 || HandOver);

            playerTotal.Text = frmBlackJack.HandTotal(PlayerCards).ToString();
            dealerTotal.Text = HandOver ? frmBlackJack.HandTotal(DealerCards).ToString() : frmBlackJack.HandTotal(DealerCards.GetRange(0, 1)).ToString();
            tally.Text = $"Wins {GaldaRexDatabase.Blackjack2026PlayerWins}  Losses {GaldaRexDatabase.Blackjack2026DealerWins}  Pushes {GaldaRexDatabase.Blackjack2026Ties}";
            draw.Enabled = !HandOver && PlayerCards.Count < MAX_CARDS;
            fold.Enabled = !HandOver;
        }

        private void addCard(int card, Vector2 position, bool faceUp)
        {
            pSprite back = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, position, 0.3f, true, faceUp ? Color.White : Color.DarkBlue);
            back.VectorScale = new Vector2(80, 110) * GameBase.WindowRatio;
            cardSprites.Add(back);
            if (faceUp)
                cardSprites.Add(new pText(rankNames[card / 4] + suitNames[card % 4], 24, position + new Vector2(8, 8), 0.35f, true, card % 4 == 1 || card % 4 == 2 ? Color.Red : Color.Black));
            spriteManager.Add(cardSprites);
        }

        private bool onKey(object sender, Keys k, bool first)
        {
            if (!first)
                return false;
            switch (k)
            {
                case Keys.D:
                    DrawCard();
                    return true;
                case Keys.F:
                    Fold();
                    return true;
                case Keys.Space:
                    Deal();
                    return true;
                case Keys.Escape:
                    backButton.Click();
                    return true;
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyRepeat -= onKey;
            spriteManager.Dispose();
            backButton.Dispose();
            base.Dispose(disposing);
        }

        public override void Update()
        {
            spriteManager.Update();
            base.Update();
        }

        public override void Draw()
        {
            spriteManager.Draw();
            base.Draw();
        }
    }
}
