using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using osu;
using osu.Configuration;
using osu.GameModes.Benchmarking;
using osu.GameModes.Benchmarking.Json;
using osu.GameModes.Menus;
using osu.GameModes.Options;
using osu.Graphics.Sprites;
using osu.GameModes.Select;
using osu.GameModes.ServerSelect;
using osu.Graphics.UserInterface;
using osu_common.Helpers;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The charts screen, server select and the benchmark submit against the web stand-in.
/// </summary>
[Collection("Client statics")]
public class WebScreensTests : IDisposable
{
    private readonly int port = FreePort.Next();
    private readonly string data = Path.Combine(Path.GetTempPath(), "web-screens-" + Guid.NewGuid().ToString("N"));
    private readonly string previousHost = ConfigManager.sWebHost;
    private readonly string previousUser = ConfigManager.sUsername;
    private readonly WebServer.Server server;

    public WebScreensTests()
    {
        Directory.CreateDirectory(data);
        ConfigManager.sWebHost = "http://127.0.0.1:" + port;
        ConfigManager.sUsername = "pippi";
        if (GameBase.Instance == null)
            new GameBase(null);
        server = new WebServer.Server(port, data);
        server.Start();
    }

    public void Dispose()
    {
        server.Dispose();
        ConfigManager.sWebHost = previousHost;
        ConfigManager.sUsername = previousUser;
        Directory.Delete(data, true);
    }

    private static void waitFor(Func<bool> done)
    {
        // the screens fill their caches on their own threads: a look in the middle of a write is tried again
        for (int i = 0; i < 500; i++)
        {
            try { if (done()) return; } catch (NullReferenceException) { }
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    [Fact]
    public void ChartsListsWhatTheServerHoldsForTheUser()
    {
        File.WriteAllText(Path.Combine(data, "charts.txt"), "3|Weekly Taiko|kiai,pippi|10,11\n4|Monthly|kiai|12\n");
        File.WriteAllText(Path.Combine(data, "passes.txt"), "pippi|11\nkiai|10\n");
        using Charts charts = new Charts();
        charts.Initialize();

        FieldInfo list = typeof(Charts).GetField("charts", BindingFlags.NonPublic | BindingFlags.Instance);
        waitFor(() => ((List<Chart>)list.GetValue(charts))?.Count == 2);

        List<Chart> shown = (List<Chart>)list.GetValue(charts);
        Assert.Equal(new[] { "Weekly Taiko", "Monthly" }, shown.ConvertAll(c => c.Name));
        Assert.Equal(new[] { 2, 0 }, shown.ConvertAll(c => c.Rank));
        Assert.Equal(new[] { false, true }, shown[0].Beatmaps.ConvertAll(b => b.passed));
    }

    [Fact]
    public void ChangelogOverlayShowsTheChangesOfTheServersDays()
    {
        File.WriteAllText(Path.Combine(data, "changelog.txt"), "20130201\t+\tpippi\ttoo early\n20130225\t+\tpippi\tnew charts\n20130303\t*\tkiai\tfixed the menu\n");
        ChangelogOverlay overlay = new ChangelogOverlay(GameBase.Instance);
        pScrollableArea area = (pScrollableArea)typeof(ChangelogOverlay).GetField("area", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(overlay);
        area.SpriteManager.SpriteList.Find(s => s.IsClickable && s.StartColour == Microsoft.Xna.Framework.Graphics.Color.MediumSlateBlue).Click();

        waitFor(() =>
        {
            GameBase.Scheduler.Update();
            return area.SpriteManager.SpriteList.OfType<pText>().Any(t => t.Text == "fixed the menu");
        });
        List<string> texts = area.SpriteManager.SpriteList.OfType<pText>().Select(t => t.Text).ToList();
        Assert.Contains("20130225", texts);
        Assert.Contains("new charts", texts);
        Assert.DoesNotContain("too early", texts);
    }

    [Fact]
    public void ChangelogScreenShowsTheServersChangesUpToItsRelease()
    {
        File.WriteAllText(Path.Combine(data, "changelog.txt"), "20130210\t+\tpippi\tranking panel\n20130301\t*\tkiai\ttoo late\n");
        GameBase.content ??= new Microsoft.Xna.Framework.Content.ResourceContentManager(GameBase.Instance.Services, osu.Resource1.ResourceManager);
        using ChangelogScreen screen = new ChangelogScreen(GameBase.Instance);
        object tabs = typeof(ChangelogScreen).GetField("tabs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        ((pTabCollection)tabs).SetSelected(Enum.Parse(typeof(ChangelogScreen).GetNestedType("ChangelogTabs", BindingFlags.NonPublic), "b20130303"));

        FieldInfo list = typeof(ChangelogScreen).GetField("b20130303Changelog", BindingFlags.NonPublic | BindingFlags.Instance);
        waitFor(() => ((List<ChangelogEntry>)list.GetValue(screen)).Count > 0);
        ChangelogEntry entry = Assert.Single((List<ChangelogEntry>)list.GetValue(screen));
        Assert.Equal("20130210", entry.Version);
        Assert.Equal(new[] { "ranking panel" }, entry.Changes.ConvertAll(c => c.Text));
    }

    [Fact]
    public void ServerSelectShowsTheServersDescription()
    {
        File.WriteAllText(Path.Combine(data, "infos.json"), "{\"motd\":\"hello from the stand-in\",\"onlineUsers\":2,\"version\":1,\"icon\":\"\"}");
        Connection local = new Connection { Protocol = "http://", Bancho = "127.0.0.1:" + port, ServerName = "local", Username = string.Empty, Password = string.Empty };
        AerisHelper.Servers = new List<Connection> { local };

        ServerSelect select = new ServerSelect();
        select.Show(0);

        waitFor(() => select.InfoCache.ContainsKey(local));
        Assert.Equal("hello from the stand-in", select.InfoCache[local]["motd"]);
        Assert.Equal(true, select.InfoCache[local]["online"]);

        // A server whose info answer is no JSON object is listed online but not compatible.
        File.WriteAllText(Path.Combine(data, "infos.json"), "null");
        select = new ServerSelect();
        select.Show(0);
        waitFor(() => select.InfoCache.ContainsKey(local));
        Assert.Equal(false, select.InfoCache[local]["compatible"]);
    }

    [Fact]
    public void BenchmarkSubmitPostsTheResultAndTheServerRecordsIt()
    {
        GameBase.HasLogin = true;
        BenchmarkScoreEntry entry = new BenchmarkScoreEntry { Id = -1, Smoothness = 99.5f, Framerate = 240, Score = 1234, Client = "test", Hardware = new BenchmarkHardware { CPU = "cpu" } };

        new BenchmarkSubmitter().Submit(entry).Wait();

        string[] recorded = File.ReadAllText(Path.Combine(data, "benchmarks.txt")).Split('|');
        Assert.Equal(new[] { "pippi", "99.5", "240", "1234", "test" }, new[] { recorded[0], recorded[1], recorded[2], recorded[3], recorded[4] });
        Assert.Contains("\"cpu\":\"cpu\"", recorded[6]);
    }

    [Fact]
    public void BenchmarkLeaderboardShowsTheSubmittedResults()
    {
        GameBase.HasLogin = true;
        new BenchmarkSubmitter().Submit(new BenchmarkScoreEntry { Id = -1, Smoothness = 98, Framerate = 144, Score = 4321, Client = "test", Hardware = new BenchmarkHardware() }).Wait();

        using BenchmarkLeaderboard leaderboard = new BenchmarkLeaderboard(GameBase.Instance);
        pScrollableArea area = (pScrollableArea)typeof(BenchmarkLeaderboard).GetField("scrollableArea", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(leaderboard);

        waitFor(() =>
        {
            GameBase.Scheduler.Update();
            return area.SpriteManager.SpriteList.OfType<pText>().Any(t => t.Text == "Raw Score: 4321");
        });
        Assert.Contains(area.SpriteManager.SpriteList.OfType<pText>(), t => t.Text == "pippi");
    }

    [Fact]
    public void BenchmarkSubmitWithoutLoginIsRefused()
    {
        GameBase.HasLogin = false;
        BenchmarkScoreEntry entry = new BenchmarkScoreEntry { Id = -1, Client = "test" };

        Assert.Throws<InvalidOperationException>(() => new BenchmarkSubmitter().Submit(entry).GetAwaiter().GetResult());
        Assert.False(File.Exists(Path.Combine(data, "benchmarks.txt")));
    }
}
