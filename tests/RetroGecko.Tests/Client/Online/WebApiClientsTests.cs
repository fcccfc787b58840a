using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using osu;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Online;
using osu.valvafen;
using osu.valvafen.Client;
using osu.valvafen.Performance;
using RetroGecko.Tests.Client.Difficulty;
using osu_common;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The web API v2 client (sign-in through the redirect listener, saved tokens renewed at start, beatmap and score
/// requests) against the web stand-in, and the server switcher's lists and client data.
/// </summary>
[Collection("Client statics")]
public class WebApiClientsTests : IDisposable
{
    private static readonly int port = FreePort.Next();
    private static readonly string host = "http://127.0.0.1:" + port;
    private readonly string data = Path.Combine(Path.GetTempPath(), "web-api-" + Guid.NewGuid().ToString("N"));
    private readonly WebServer.Server server;

    public WebApiClientsTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.OnlineStatus ??= new OnlineStatusOverlay();
        GameBase.OnlineStatus.InitializeGraphics();
        ConfigManager.sWebHost = host;
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "users.txt"), "5|Pippi|12|345.6|98.5|100|1000|2000|20\n");
        File.WriteAllText(Path.Combine(data, "beatmaps.txt"), "abc|111|222|1\n");
        File.WriteAllText(Path.Combine(data, "scores.txt"),
            "111|1|7|Low|0|0|500|10|1|0|0|0|0|0|true|false|2026-01-01T00:00:00Z\n" +
            "111|2|5|High|0|0|900|20|1|0|0|0|0|0|true|false|2026-01-01T00:00:00Z\n" +
            "111|3|8|Taiko|1|0|999|30|1|0|0|0|0|0|true|false|2026-01-01T00:00:00Z\n");
        server = new WebServer.Server(port, data);
        server.Start();
    }

    public void Dispose()
    {
        LazerClient.LogOut();
        server.Dispose();
        Directory.Delete(data, true);
    }

    private static void waitFor(Func<bool> condition)
    {
        for (int i = 0; i < 500 && !condition(); i++)
        {
            GameBase.Scheduler.Update();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// Signs in as the user does: the client opens the sign-in page in a browser (here the test is the browser), which
    /// sends it on to the redirect address with a code; the page the browser ends on is returned.
    /// </summary>
    private static string signIn()
    {
        try
        {
            LazerClient.OpenBrowserToAuthorizationLink();
        }
        catch (Exception)
        {
            // no browser on this machine
        }
        Assert.True(LazerClient.IsAuthenticating);
        HttpWebRequest browser = (HttpWebRequest)WebRequest.Create(host + "/oauth/authorize?client_id=1&redirect_uri=http://localhost:65432/verify&response_type=code");
        // A pooled connection of an earlier test can still hold bytes of its last answer.
        browser.KeepAlive = false;
        using WebResponse page = browser.GetResponse();
        return new StreamReader(page.GetResponseStream()).ReadToEnd();
    }

    private static string savedRefreshToken()
    {
        HttpWebRequest browser = (HttpWebRequest)WebRequest.Create(host + "/oauth/authorize?redirect_uri=x");
        browser.AllowAutoRedirect = false;
        string code;
        using (WebResponse page = browser.GetResponse())
            code = page.Headers["Location"].Split('=')[1];
        using WebClient client = new WebClient();
        string token = Encoding.UTF8.GetString(client.UploadValues(host + "/oauth/token", new System.Collections.Specialized.NameValueCollection { ["grant_type"] = "authorization_code", ["code"] = code }));
        return token.Split(new[] { "\"refresh_token\":\"" }, StringSplitOptions.None)[1].Split('"')[0];
    }

    [Fact]
    public void SigningInThroughTheBrowserLetsTheClientLookUpBeatmapsAndScores()
    {
        Assert.Equal("Signed in: you can close this page.", signIn());
        waitFor(() => LazerClient.IsAuthenticated);

        Assert.Equal(111, LazerClient.LookupBeatmap("abc", "a.osu", null).BeatmapId);
        Beatmap map = new Beatmap { BeatmapChecksum = "abc" };
        var scores = LazerClient.GetScoresForBeatmap(map, PlayModes.Osu).Scores;
        Assert.Equal(222, map.BeatmapSetId);
        Assert.Equal(new[] { "High", "Low" }, scores.ConvertAll(s => s.User.Username));
    }

    [Fact]
    public void ASavedTokenIsRenewedAtStartAndTheOwnUserShown()
    {
        ConfigManager.sRefreshToken.Value = savedRefreshToken();
        ConfigManager.sAccessToken.Value = "expired";
        ConfigManager.sAccessTokenExpiryDate.Value = 0;

        LazerClient.Initialize();
        waitFor(() => LazerClient.IsAuthenticated);

        Assert.NotEqual("expired", ConfigManager.sAccessToken.Value);
        Assert.Equal("Pippi", ConfigManager.sUsername.Value);
        Assert.Equal(5, GameBase.User.Id);
        Assert.Equal(12, GameBase.User.Rank);
        Assert.Equal(98.5, GameBase.User.Accuracy, 3);
    }

    [Fact]
    public void WithoutASignInRequestsAreRefusedAndAnUnknownMapHasNoScores()
    {
        Assert.Throws<Exception>(() => LazerClient.LookupBeatmap("abc", "a.osu", null));

        signIn();
        waitFor(() => LazerClient.IsAuthenticated);
        Assert.Null(LazerClient.LookupBeatmap("unknown", "u.osu", null));
        Exception e = Assert.Throws<Exception>(() => LazerClient.GetScoresForBeatmap(new Beatmap { BeatmapChecksum = "unknown" }, PlayModes.Osu));
        Assert.Equal("Couldn't retrieve beatmap ID. Can't retrieve scores.", e.Message);
    }

    [Fact]
    public void TheServerListFillsTheDropdownAndAServerSetsTheHosts()
    {
        ServerSwitcher.connect();
        Assert.Equal(new[] { "server.example" }, new List<osu.Graphics.UserInterface.pDropdownItem>(ServerSwitcher.servers).ConvertAll(i => (string)i.Value));

        ServerSwitcher.setServer("{\"Host\":\"h\",\"Frontend\":\"f.example\",\"Bancho\":\"c.example\"}");
        Assert.Equal("http://c.example", ServerSwitcher.getBancho);
        Assert.Equal("f.example", ServerSwitcher.getAFrontEnd);
    }

    [Fact]
    public void ClientDataKeepsOnlyTheCustomUsersOfTheLastPayload()
    {
        ClientData.HandleData("[{\"type\":0,\"data\":\"{\\\"userId\\\":2,\\\"username\\\":\\\"a\\\"}\"},{\"type\":1,\"data\":\"x\"}]");
        ClientData.HandleData("[{\"type\":0,\"data\":\"{\\\"userId\\\":3}\"}]");

        Assert.Equal(new[] { 3 }, ClientData.CustomUsers.ConvertAll(u => u.userId));
    }

    [Fact]
    public void APlayIsRatedThroughTheNativePpLibraryAndMissesCostPp()
    {
        string oldDirectory = Environment.CurrentDirectory;
        Environment.CurrentDirectory = data;
        try
        {
            Beatmap map = ModeDifficultyTests.WriteMap(PlayModes.Osu);
            int objects = map.ObjectCount;
            Calculator calculator = new Calculator(map, Mods.None);
            Score perfect = new Score($"a|1000|{objects}|{objects}|0|0|0|0|0|0", map);

            double full = calculator.CalculatePerformance(perfect).pp;
            double missed = calculator.CalculatePerformance(new Score($"a|1000|{objects / 2}|{objects - 3}|0|0|0|0|3|0", map)).pp;

            Assert.True(full > missed && missed > 0);
            Assert.Equal((uint)objects / 2, calculator.MaxCombo);
            Assert.Equal(full, calculator.CalculateScore(perfect, 100f).pp, 3);
            Assert.Equal(0, new Calculator(new Beatmap(), Mods.None).CalculatePerformance(perfect).pp);
        }
        finally
        {
            BeatmapManager.BeatmapAvailable.Clear();
            BeatmapManager.Current = null;
            Environment.CurrentDirectory = oldDirectory;
        }
    }

    [Fact]
    public void AnEffectsFixedVelocityOrEqualDespawnEndsItsRange()
    {
        Effect effect = new Effect { velocity = new Vector2(1, 2), despawn = new Vector2(300, 900) };
        Assert.False(effect.velocityRange);
        Assert.True(effect.despawnRange);

        effect.despawn = new Vector2(500, 500);
        Assert.False(effect.despawnRange);
    }
}
