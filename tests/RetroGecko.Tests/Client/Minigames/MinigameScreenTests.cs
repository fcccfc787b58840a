using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Content;
using osu;
using osu.GameModes.Play.Rulesets.Bejeweled;
using osu.GameModes.Play.Rulesets.Blackjack;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu.GameModes.Play.Rulesets.Minecraft;
using osu.Graphics.Sprites;
using Xunit;

namespace RetroGecko.Tests.Client.Minigames;

[Collection("Client statics")]
public class MinigameScreenTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "minigames-" + Guid.NewGuid().ToString("N"));

    public MinigameScreenTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.spriteManager ??= new SpriteManager();
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        GameBase.Time = 1000;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private static T field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    /// <summary>
    /// Nothing in the program routes to the mode selector; the game screen is made as GameBase.createMode makes it
    /// for the selector's Blitz button (PendingBejeweledMode, then the screen).
    /// </summary>
    [Fact]
    public void Blitz_ends_when_its_two_minutes_are_up_and_bonus_time_begins()
    {
        GameBase.PendingBejeweledMode = BejeweledGameMode.Blitz;
        var screen = new BejeweledGameComponent(GameBase.Instance, GameBase.PendingBejeweledMode);
        screen.Initialize();
        IBejeweledGameModeController blitz = field<IBejeweledGameModeController>(screen, "modeCtrl");
        Assert.IsType<BlitzController>(blitz);

        screen.Update();
        GameBase.Time += 119000;
        screen.Update();
        Assert.False(blitz.IsOver);
        Assert.False(field<bool>(screen, "bonusPhaseStarted"));

        GameBase.Time += 1000;
        screen.Update();
        Assert.True(blitz.IsOver);
        Assert.True(field<bool>(screen, "bonusPhaseStarted"));
        screen.Dispose();
    }

    /// <summary>
    /// The clicker made as GameBase.createMode makes it; the database is loaded as the game's start loads it and
    /// written as its exit writes it.
    /// </summary>
    [Fact]
    public void Clicks_on_the_clicker_are_counted_and_kept_after_leaving_and_restarting()
    {
        GaldaRexDatabase.DatabaseVersion = 0;
        GaldaRexDatabase.Initialize();
        Assert.Equal(0m, GaldaRexDatabase.GaldaRexClicks);

        var screen = new GaldaRexClicker(GameBase.Instance);
        screen.Initialize();
        pSprite cookie = field<pSprite>(screen, "galdaRexCookie");
        for (int i = 0; i < 3; i++)
            cookie.Click();
        Assert.Equal(3m, field<decimal>(screen, "totalClicks"));
        screen.Dispose();
        GaldaRexDatabase.DatabaseSerialize();

        GaldaRexDatabase.GaldaRexClicks = 0;
        GaldaRexDatabase.DatabaseVersion = 0;
        GaldaRexDatabase.Initialize();
        Assert.Equal(3m, GaldaRexDatabase.GaldaRexClicks);

        screen = new GaldaRexClicker(GameBase.Instance);
        screen.Initialize();
        Assert.Equal(3m, field<decimal>(screen, "totalClicks"));
        screen.Dispose();
    }

    /// <summary>
    /// A score is saved as the Bejeweled screen's stats view saves it; the storage's cache is emptied first and after,
    /// as on a fresh start.
    /// </summary>
    [Fact]
    public void A_score_file_that_cannot_be_read_is_kept_when_a_score_is_saved()
    {
        FieldInfo cache = typeof(BejeweledScoreStorage).GetField("cachedScores", BindingFlags.NonPublic | BindingFlags.Static);
        cache.SetValue(null, null);
        string path = Path.Combine("Data", "GaldaRexBlitz", "scores.json");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "{ not json");

        BejeweledScoreStorage.SaveScore(new ScoreRecord { Score = 100, TotalMatches = 3, UserName = "a", Mode = BejeweledGameMode.Blitz, GemCount = 5 });

        Assert.Equal("{ not json", File.ReadAllText(path));
        cache.SetValue(null, null);
    }

    /// <summary>
    /// The 2026 table made as GameBase.createMode makes it for OsuModes.Blackjack (the selector's 2026 button).
    /// </summary>
    [Fact]
    public void The_2026_table_deals_a_hand_and_folding_settles_it_against_a_dealer_on_17_or_more()
    {
        var table = new Blackjack2026(GameBase.Instance);
        table.Initialize();
        Assert.Equal(2, table.PlayerCards.Count);
        Assert.Equal(2, table.DealerCards.Count);
        int wins = GaldaRexDatabase.Blackjack2026PlayerWins, losses = GaldaRexDatabase.Blackjack2026DealerWins, pushes = GaldaRexDatabase.Blackjack2026Ties;

        table.Fold();

        Assert.True(table.HandOver);
        int dealer = Blackjack.frmBlackJack.HandTotal(table.DealerCards), player = Blackjack.frmBlackJack.HandTotal(table.PlayerCards);
        Assert.True(dealer >= 17 || table.DealerCards.Count == 5);
        Assert.Equal(wins + (dealer > 21 || player > dealer ? 1 : 0), GaldaRexDatabase.Blackjack2026PlayerWins);
        Assert.Equal(losses + (dealer <= 21 && dealer > player ? 1 : 0), GaldaRexDatabase.Blackjack2026DealerWins);
        Assert.Equal(pushes + (dealer <= 21 && dealer == player ? 1 : 0), GaldaRexDatabase.Blackjack2026Ties);
        table.Dispose();
    }

    [Fact]
    public void On_the_2026_table_drawing_past_21_busts_and_the_dealer_takes_the_hand_without_drawing()
    {
        var table = new Blackjack2026(GameBase.Instance);
        table.Initialize();
        for (int hand = 0; hand < 200 && !(table.HandOver && Blackjack.frmBlackJack.HandTotal(table.PlayerCards) > 21); hand++)
        {
            table.Deal();
            while (!table.HandOver && table.PlayerCards.Count < 5)
                table.DrawCard();
        }
        int losses = GaldaRexDatabase.Blackjack2026DealerWins;

        Assert.True(Blackjack.frmBlackJack.HandTotal(table.PlayerCards) > 21);
        Assert.Equal(2, table.DealerCards.Count);
        table.Fold();
        table.DrawCard();
        Assert.Equal(losses, GaldaRexDatabase.Blackjack2026DealerWins);
        table.Dispose();
    }

    /// <summary>
    /// Nothing in the program creates the launcher screen; it is made as a selector screen is, and its ClassicalSharp
    /// button is clicked with no such program installed.
    /// </summary>
    [Fact]
    public void The_block_game_launcher_reports_the_missing_outside_program_and_stays()
    {
        var launcher = new MinecraftSelector(GameBase.Instance);
        launcher.Initialize();

        field<pSprite>(launcher, "classicSharp").Click();
        GameBase.Scheduler.Update();

        pText notice = GameBase.spriteManagerOverlayHighest.GetTagged("notice").OfType<pText>().Last();
        Assert.StartsWith("Could not find: ", notice.Text);
        Assert.EndsWith("ClassicalSharp.exe", notice.Text);
        Assert.False(field<bool>(launcher, "launching"));
        launcher.Dispose();
    }
}
