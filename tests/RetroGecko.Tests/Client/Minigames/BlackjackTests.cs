using System.Collections.Generic;
using Blackjack;
using Xunit;

namespace RetroGecko.Tests.Client.Minigames;

public class BlackjackTests
{
    private static int card(int rank, int suit = 0) => rank * 4 + suit;

    [Fact]
    public void A_hand_is_dealt_and_fold_ends_it_with_the_dealer_on_17_or_more()
    {
        using var form = new frmBlackJack();
        form.Show();
        Assert.Equal(2, form.PlayerCards.Count);
        Assert.Equal(2, form.DealerCards.Count);
        Assert.False(form.HandOver);

        form.btnFold.PerformClick();

        Assert.True(form.HandOver);
        int dealer = frmBlackJack.HandTotal(form.DealerCards);
        Assert.True(dealer >= 17 || form.DealerCards.Count == 5);
        int player = frmBlackJack.HandTotal(form.PlayerCards);
        Assert.Equal(dealer > 21 || player > dealer ? 1 : 0, form.PlayerWins);
        Assert.Equal(dealer <= 21 && dealer > player ? 1 : 0, form.DealerWins);
    }

    [Fact]
    public void Drawing_past_21_busts_and_ends_the_hand_for_the_dealer()
    {
        using var form = new frmBlackJack();
        form.Show();
        for (int hand = 0; hand < 200 && !(form.HandOver && frmBlackJack.HandTotal(form.PlayerCards) > 21); hand++)
        {
            form.Deal();
            while (!form.HandOver && form.PlayerCards.Count < 5)
                form.btnDraw.PerformClick();
        }

        Assert.True(frmBlackJack.HandTotal(form.PlayerCards) > 21);
        Assert.True(form.HandOver);
        Assert.False(form.btnFold.Enabled);
        Assert.Equal(2, form.DealerCards.Count);
        Assert.Equal(0, form.PlayerWins);
    }

    [Fact]
    public void An_ace_counts_eleven_unless_that_busts_the_hand()
    {
        Assert.Equal(21, frmBlackJack.HandTotal(new List<int> { card(1), card(13) }));
        Assert.Equal(12, frmBlackJack.HandTotal(new List<int> { card(1), card(1, 1) }));
        Assert.Equal(13, frmBlackJack.HandTotal(new List<int> { card(1), card(9), card(3) }));
        Assert.Equal(22, frmBlackJack.HandTotal(new List<int> { card(10), card(12), card(2) }));
    }
}
