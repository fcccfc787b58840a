using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.Configuration;
using osu.GameModes.Select;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Online;
using osu.Online.Drawable;
using osu.Online.Social;
using osu_common.Bancho;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The report, rank-request and beatmap-ranking dialogs and the ranking panel: what they send to the
/// bancho bot or to the web stand-in (its API for the panel).
/// </summary>
[Collection("Client statics")]
public class OnlineDialogsTests : IDisposable
{
    private readonly int port = FreePort.Next();
    private readonly string data = Path.Combine(Path.GetTempPath(), "online-dialogs-" + Guid.NewGuid().ToString("N"));
    private readonly string previousHost = ConfigManager.sWebHost;
    private readonly string previousUser = ConfigManager.sUsername;
    private readonly User previousGameUser = GameBase.User;
    private readonly WebServer.Server server;
    private static readonly Queue<KeyValuePair<RequestType, bSerializable>> sent =
        (Queue<KeyValuePair<RequestType, bSerializable>>)typeof(BanchoClient).GetField("requests", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    public OnlineDialogsTests()
    {
        Directory.CreateDirectory(data);
        ConfigManager.sWebHost = "http://127.0.0.1:" + port;
        ConfigManager.sUsername = "pippi";
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.User = new User { Id = 7, Name = "pippi" };
        lock (sent)
            sent.Clear();
        server = new WebServer.Server(port, data);
        server.Start();
    }

    public void Dispose()
    {
        server.Dispose();
        GameBase.ActiveDialog?.Close();
        GameBase.FadeState = FadeStates.Idle;
        BeatmapManager.Current = null;
        GameBase.User = previousGameUser;
        ConfigManager.sWebHost = previousHost;
        ConfigManager.sUsername = previousUser;
        Directory.Delete(data, true);
    }

    private static void waitFor(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
            Thread.Sleep(10);
        Assert.True(done());
    }

    private Beatmap beatmap(string checksum, SubmissionStatus status = SubmissionStatus.Pending)
    {
        File.WriteAllText(Path.Combine(data, checksum + ".osu"), "osu file format v14\n\n[Events]\n0,0,\"bg.jpg\",0,0\n");
        return new Beatmap
        {
            Artist = "Someone", Title = "Song", Creator = "Mapper", Version = checksum, BeatmapChecksum = checksum, BeatmapSetId = 55,
            ContainingFolder = data, Filename = checksum + ".osu", submissionStatus = status
        };
    }

    private static List<string> bot()
    {
        lock (sent)
            return sent.Where(r => r.Key == RequestType.Osu_SendIrcMessagePrivate && ((bMessage)r.Value).target == "AldelinBot")
                .Select(r => ((bMessage)r.Value).message).ToList();
    }

    private static pText text(IEnumerable<pSprite> sprites, string shown) => sprites.OfType<pText>().FirstOrDefault(t => t.Text == shown);

    [Fact]
    public void RankingAMapSendsTheNowPlayingActionThenTheCommandToTheBotAndReturnsToSongSelect()
    {
        BeatmapManager.Current = beatmap("map1");
        BeatmapRankingDialog dialog = new BeatmapRankingDialog(0, null);
        dialog.Display();

        dialog.RankMapClick(null, EventArgs.Empty);

        List<string> lines = bot();
        Assert.Equal(2, lines.Count);
        Assert.StartsWith("\x0001ACTION is listening to [", lines[0]);
        Assert.EndsWith("Someone - Song (Mapper) [map1]]\x0001", lines[0]);
        Assert.Equal("!map rank map", lines[1]);
        waitFor(() =>
        {
            GameBase.Scheduler.Update();
            return GameBase.FadeState == FadeStates.Out;
        });
    }

    [Theory]
    [InlineData(SubmissionStatus.Pending, "Rank Current Beatmap", "Love Current Beatmap", "Unrank Current Beatmap")]
    [InlineData(SubmissionStatus.Ranked, "Love Current Beatmap", "Unrank Current Beatmap", "Rank Current Beatmap")]
    public void TheMapsStatusPicksWhichActionsShow(SubmissionStatus status, string first, string second, string hidden)
    {
        BeatmapManager.Current = beatmap("map1", status);
        BeatmapRankingDialog dialog = new BeatmapRankingDialog(0, null);
        dialog.Display();

        List<pSprite> sprites = dialog.spriteManager.SpriteList;
        Assert.True(text(sprites, first).Position.Y < text(sprites, second).Position.Y);
        Assert.True(text(sprites, second).Position.Y > 0);
        Assert.True(text(sprites, hidden).Position.Y < 0);
    }

    [Fact]
    public void EnterInTheRankRequestDialogSendsTheRequestToTheBot()
    {
        BeatmapManager.Current = beatmap("map1");
        UserRankRequestDialog dialog = new UserRankRequestDialog(0, null);
        GameBase.ShowDialog(dialog);

        dialog.HandleKey(Keys.Enter);

        Assert.Equal("!request", bot().Last());
        Assert.Contains("[map1]", bot().First());
    }

    [Fact]
    public void EnterInTheReportDialogPostsTheReportToTheWebServer()
    {
        UserReportDialog dialog = new UserReportDialog(new User { Id = 9, Name = "bob" }, new Channel("#osu"));
        GameBase.ShowDialog(dialog);
        ((pTextBox)typeof(UserReportDialog).GetField("reportReasonInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = "spams links";

        dialog.HandleKey(Keys.Enter);

        string reports = Path.Combine(data, "reports.txt");
        waitFor(() => File.Exists(reports));
        Assert.StartsWith("pippi|bob|Spam|#osu|spams links|", File.ReadAllText(reports));
    }

    private RankingPanel openPanel(string beatmaps, string nominations, string shown)
    {
        File.WriteAllText(Path.Combine(data, "beatmaps.txt"), beatmaps);
        File.WriteAllText(Path.Combine(data, "sets.txt"), "55|-12|3|4|drums piano|Song (short)\n");
        File.WriteAllText(Path.Combine(data, "nominations.txt"), nominations);
        RankingPanel panel = new RankingPanel("Ranking Panel", false, new List<Beatmap> { beatmap("map1"), beatmap("map2") });
        GameBase.ShowDialog(panel);
        // once the lookups end, the game loop adds the panel's sprites and takes the spinner away; read them only then
        pSprite spinner = (pSprite)typeof(RankingPanel).GetField("spinner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        waitFor(() =>
        {
            GameBase.Scheduler.Update();
            return !panel.SpriteCollection.Contains(spinner);
        });
        Assert.NotNull(text(panel.SpriteCollection.ToList(), shown));
        return panel;
    }

    private static void click(RankingPanel panel, string button)
    {
        List<pSprite> sprites = panel.SpriteCollection.ToList();
        sprites[sprites.IndexOf(text(sprites, button)) - 1].Click();
    }

    [Fact]
    public void ThePanelLoadsAPendingSetFromTheApiAndBubbleNominatesIt()
    {
        RankingPanel panel = openPanel("map1|101|55|0\nmap2|102|55|0\n", string.Empty, "This Beatmap Set is in the Pending Category!");
        pTextBox tags = (pTextBox)typeof(RankingPanel).GetField("tagsText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        Assert.Equal("drums piano", tags.Text);

        click(panel, "Bubble");

        Assert.Equal("55|7|pippi\n", File.ReadAllText(Path.Combine(data, "nominations.txt")));
        Assert.Null(GameBase.ActiveDialog);
    }

    [Fact]
    public void ASetWithTwoNominationsFromOthersCanBeQualified()
    {
        RankingPanel panel = openPanel("map1|101|55|0\nmap2|102|55|0\n", "55|3|kiai\n55|4|aldelin\n", "This Beatmap Set has enough Nominations for a leaderboard!");
        Assert.NotNull(text(panel.SpriteCollection.ToList(), "Bubble"));

        click(panel, "Qualify");

        Assert.Equal("map1|101|55|3\nmap2|102|55|3\n", File.ReadAllText(Path.Combine(data, "beatmaps.txt")));
    }

    [Fact]
    public void AUserWhoNominatedIsOfferedNoSecondBubble()
    {
        RankingPanel panel = openPanel("map1|101|55|0\nmap2|102|55|0\n", "55|7|pippi\n", "This Beatmap Set has been Nominated once!");

        Assert.Null(text(panel.SpriteCollection.ToList(), "Bubble"));
        Assert.NotNull(text(panel.SpriteCollection.ToList(), "Bubble Pop"));
    }
}
