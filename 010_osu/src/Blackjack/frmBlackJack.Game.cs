/*
 * The game half of the 2017 Blackjack form: its layout, a shuffled deck, and the player's Draw and
 * Fold. Each side holds up to five cards; an ace counts 11 unless that takes the hand over 21. Drawing
 * past 21 busts and ends the hand; folding turns the dealer's hidden card and the dealer draws to 17,
 * then the higher hand wins. Card pictures are blank placeholders, coloured by suit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Blackjack
{
    public partial class frmBlackJack
    {
        private const int MAX_CARDS = 5;
        private static readonly string[] rankNames = { "", "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

        private readonly Random random = new Random();
        private readonly List<int> deck = new List<int>();

        /// <summary>
        /// Cards as rank (1 = ace ... 13 = king) * 4 + suit (0 hearts, 1 diamonds, 2 clubs, 3 spades).
        /// </summary>
        internal readonly List<int> PlayerCards = new List<int>();
        internal readonly List<int> DealerCards = new List<int>();
        internal bool HandOver;
        internal int PlayerWins;
        internal int DealerWins;

        private GroupBox[] playerSlots, dealerSlots;
        private Label[] playerNumbers, dealerNumbers;
        private PictureBox[,] playerSuits, dealerSuits;
        private PictureBox[] cardBacks;

        public frmBlackJack()
        {
            InitializeComponent();
            Deal();
        }

        internal static int CardValue(int card) => Math.Min(card / 4, 10);

        /// <summary>
        /// The best total of a hand: aces count 11 while that keeps it at 21 or under.
        /// </summary>
        internal static int HandTotal(IList<int> cards)
        {
            int total = 0, aces = 0;
            foreach (int card in cards)
            {
                int value = CardValue(card);
                if (value == 1)
                {
                    aces++;
                    value = 11;
                }
                total += value;
            }

            while (total > 21 && aces-- > 0)
                total -= 10;
            return total;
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
                int j = random.Next(i + 1);
                (deck[i], deck[j]) = (deck[j], deck[i]);
            }

            PlayerCards.Clear();
            DealerCards.Clear();
            HandOver = false;
            _pnlResults.Visible = false;
            btnDraw.Enabled = btnFold.Enabled = true;

            for (int i = 0; i < MAX_CARDS; i++)
            {
                showCard(playerSlots[i], playerNumbers[i], playerSuits, i, -1);
                showCard(dealerSlots[i], dealerNumbers[i], dealerSuits, i, -1);
                if (cardBacks[i] != null)
                    cardBacks[i].Visible = false;
            }

            drawTo(PlayerCards);
            drawTo(PlayerCards);
            drawTo(DealerCards);
            drawTo(DealerCards);
            cardBacks[1].Visible = true;
            cardBacks[1].BringToFront();
            refreshTotals();
        }

        private void drawTo(List<int> hand)
        {
            int card = deck[deck.Count - 1];
            deck.RemoveAt(deck.Count - 1);
            hand.Add(card);

            int i = hand.Count - 1;
            if (hand == PlayerCards)
                showCard(playerSlots[i], playerNumbers[i], playerSuits, i, card);
            else
                showCard(dealerSlots[i], dealerNumbers[i], dealerSuits, i, card);
        }

        private static void showCard(GroupBox slot, Label number, PictureBox[,] suits, int index, int card)
        {
            slot.Visible = card >= 0;
            number.Text = card >= 0 ? rankNames[card / 4] : string.Empty;
            for (int suit = 0; suit < 4; suit++)
                suits[index, suit].Visible = card >= 0 && card % 4 == suit;
        }

        private void refreshTotals()
        {
            _lblPlayersPointsBox.Text = HandTotal(PlayerCards).ToString();
            _lblDealersPointsBox.Text = HandOver ? HandTotal(DealerCards).ToString() : CardValue(DealerCards[0]) == 1 ? "11" : CardValue(DealerCards[0]).ToString();
        }

        private void btnDraw_Click(object sender, EventArgs e)
        {
            if (HandOver || PlayerCards.Count >= MAX_CARDS)
                return;

            drawTo(PlayerCards);
            refreshTotals();

            if (HandTotal(PlayerCards) > 21)
                endHand(false, "Bust! You went over 21.");
            else if (PlayerCards.Count >= MAX_CARDS)
                btnDraw.Enabled = false;
        }

        private void btnFold_Click(object sender, EventArgs e)
        {
            if (HandOver)
                return;

            cardBacks[1].Visible = false;
            while (HandTotal(DealerCards) < 17 && DealerCards.Count < MAX_CARDS)
                drawTo(DealerCards);

            int player = HandTotal(PlayerCards);
            int dealer = HandTotal(DealerCards);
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
            cardBacks[1].Visible = false;
            btnDraw.Enabled = btnFold.Enabled = false;
            if (playerWon == true)
                PlayerWins++;
            else if (playerWon == false)
                DealerWins++;

            refreshTotals();
            _lblResults.Text = message;
            _lblYouHad.Text = "You had " + HandTotal(PlayerCards);
            _lblDealerHad.Text = "The dealer had " + HandTotal(DealerCards);
            _lblPlayersPoints.Text = PlayerWins.ToString();
            _lblDealersPoints.Text = DealerWins.ToString();
            _pnlResults.Visible = true;
            _pnlResults.BringToFront();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Text = "Blackjack";
            ClientSize = new Size(620, 460);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.DarkGreen;
            ForeColor = Color.White;

            _Label11 = label("Dealer", 10, 8);
            _Label12 = label("You", 10, 228);
            _lblDealersPointsBox = label("", 80, 8);
            _lblPlayersPointsBox = label("", 80, 228);

            _grpDealerCard1 = new GroupBox(); _grpDealerCard2 = new GroupBox(); _grpDealerCard3 = new GroupBox(); _grpDealerCard4 = new GroupBox(); _grpDealerCard5 = new GroupBox();
            _grpCard1 = new GroupBox(); _grpCard2 = new GroupBox(); _grpCard3 = new GroupBox(); _grpCard4 = new GroupBox(); _grpCard5 = new GroupBox();
            dealerSlots = new[] { _grpDealerCard1, _grpDealerCard2, _grpDealerCard3, _grpDealerCard4, _grpDealerCard5 };
            playerSlots = new[] { _grpCard1, _grpCard2, _grpCard3, _grpCard4, _grpCard5 };
            dealerNumbers = new[] { _lblDealerCardNum1 = new Label(), _lblDealerCardNum2 = new Label(), _lblDealerCardNum3 = new Label(), _lblDealerCardNum4 = new Label(), _lblDealerCardNum5 = new Label() };
            playerNumbers = new[] { _lblCard1Num = new Label(), _lblCard2Num = new Label(), _lblCard3Num = new Label(), _lblCard4Num = new Label(), _lblCard5Num = new Label() };
            dealerSuits = new PictureBox[,]
            {
                { _picDeal1CH = new PictureBox(), _picDeal1CD = new PictureBox(), _picDeal1CC = new PictureBox(), _picDeal1CS = new PictureBox() },
                { _picDeal2CH = new PictureBox(), _picDeal2CD = new PictureBox(), _picDeal2CC = new PictureBox(), _picDeal2CS = new PictureBox() },
                { _picDeal3CH = new PictureBox(), _picDeal3CD = new PictureBox(), _picDeal3CC = new PictureBox(), _picDeal3CS = new PictureBox() },
                { _picDeal4CH = new PictureBox(), _picDeal4CD = new PictureBox(), _picDeal4CC = new PictureBox(), _picDeal4CS = new PictureBox() },
                { _picDeal5CH = new PictureBox(), _picDeal5CD = new PictureBox(), _picDeal5CC = new PictureBox(), _picDeal5CS = new PictureBox() },
            };
            playerSuits = new PictureBox[,]
            {
                { _picPlay1CH = new PictureBox(), _picPlay1CD = new PictureBox(), _picPlay1CC = new PictureBox(), _picPlay1CS = new PictureBox() },
                { _picPlay2CH = new PictureBox(), _picPlay2CD = new PictureBox(), _picPlay2CC = new PictureBox(), _picPlay2CS = new PictureBox() },
                { _picPlay3CH = new PictureBox(), _picPlay3CD = new PictureBox(), _picPlay3CC = new PictureBox(), _picPlay3CS = new PictureBox() },
                { _picPlay4CH = new PictureBox(), _picPlay4CD = new PictureBox(), _picPlay4CC = new PictureBox(), _picPlay4CS = new PictureBox() },
                { _picPlay5CH = new PictureBox(), _picPlay5CD = new PictureBox(), _picPlay5CC = new PictureBox(), _picPlay5CS = new PictureBox() },
            };
            cardBacks = new[] { null, _picCardBack2 = new PictureBox(), _picCardBack3 = new PictureBox(), _picCardBack4 = new PictureBox(), _picCardBack5 = new PictureBox() };

            for (int i = 0; i < MAX_CARDS; i++)
            {
                layoutSlot(dealerSlots[i], dealerNumbers[i], dealerSuits, i, 10 + i * 120, 30);
                layoutSlot(playerSlots[i], playerNumbers[i], playerSuits, i, 10 + i * 120, 250);
                if (cardBacks[i] != null)
                {
                    cardBacks[i].Bounds = new Rectangle(10 + i * 120, 30, 110, 160);
                    cardBacks[i].BackColor = Color.DarkRed;
                    Controls.Add(cardBacks[i]);
                }
            }

            btnDraw = new Button { Text = "Draw", Bounds = new Rectangle(10, 420, 100, 30), ForeColor = Color.Black, BackColor = SystemColors.Control };
            btnFold = new Button { Text = "Fold", Bounds = new Rectangle(120, 420, 100, 30), ForeColor = Color.Black, BackColor = SystemColors.Control };
            Controls.Add(_btnDraw);
            Controls.Add(_btnFold);

            _pnlResults = new Panel { Bounds = new Rectangle(160, 120, 300, 200), BackColor = Color.Black, Visible = false };
            _lblResults = label("", 10, 10);
            _lblYouHad = label("", 10, 40);
            _lblDealerHad = label("", 10, 65);
            _Label5 = label("Your wins:", 10, 95);
            _lblPlayersPoints = label("0", 120, 95);
            _Label6 = label("Dealer wins:", 10, 120);
            _lblDealersPoints = label("0", 120, 120);
            _btnPlayAgain = new Button { Text = "Play again", Bounds = new Rectangle(10, 160, 130, 30), ForeColor = Color.Black, BackColor = SystemColors.Control };
            _btnExit = new Button { Text = "Exit", Bounds = new Rectangle(160, 160, 130, 30), ForeColor = Color.Black, BackColor = SystemColors.Control };
            _btnPlayAgain.Click += (s, e) => Deal();
            _btnExit.Click += (s, e) => Close();
            foreach (Label l in new[] { _lblResults, _lblYouHad, _lblDealerHad, _Label5, _lblPlayersPoints, _Label6, _lblDealersPoints })
            {
                Controls.Remove(l);
                _pnlResults.Controls.Add(l);
            }
            _lblResults.AutoSize = true;
            _pnlResults.Controls.Add(_btnPlayAgain);
            _pnlResults.Controls.Add(_btnExit);
            Controls.Add(_pnlResults);

            ResumeLayout(false);
        }

        private Label label(string text, int x, int y)
        {
            Label l = new Label { Text = text, Location = new Point(x, y), AutoSize = true };
            Controls.Add(l);
            return l;
        }

        private void layoutSlot(GroupBox slot, Label number, PictureBox[,] suits, int index, int x, int y)
        {
            slot.Bounds = new Rectangle(x, y, 110, 160);
            slot.BackColor = Color.White;
            number.Bounds = new Rectangle(8, 15, 60, 30);
            number.Font = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold);
            number.ForeColor = Color.Black;
            slot.Controls.Add(number);

            Color[] suitColours = { Color.Red, Color.OrangeRed, Color.Black, Color.DimGray };
            for (int suit = 0; suit < 4; suit++)
            {
                suits[index, suit].Bounds = new Rectangle(30, 60, 50, 70);
                suits[index, suit].BackColor = suitColours[suit];
                slot.Controls.Add(suits[index, suit]);
            }
            Controls.Add(slot);
        }
    }
}
