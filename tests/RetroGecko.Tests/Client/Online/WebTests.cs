using System;
using System.IO;
using System.Threading;
using osu;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;
using osu.Online;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// Beatmap set downloads through the client's OsuDirect from the web stand-in at the web host setting.
/// </summary>
[Collection("Client statics")]
public class WebTests : IDisposable
{
    private readonly int port = FreePort.Next();
    private readonly string data = Path.Combine(Path.GetTempPath(), "web-stand-in-" + Guid.NewGuid().ToString("N"));
    private readonly string previousHost = ConfigManager.sWebHost;

    public WebTests()
    {
        Directory.CreateDirectory(Path.Combine(data, "d"));
        ConfigManager.sWebHost = "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        ConfigManager.sWebHost = previousHost;
        Directory.Delete(data, true);
    }

    private static bool download(int setId, string filename)
    {
        bool? result = null;
        OsuDirectDownload request = new OsuDirectDownload(setId, filename, "set", true, 0);
        request.onFinish += succeeded => result = succeeded;
        Assert.True(OsuDirect.StartDownload(request));
        for (int i = 0; i < 500 && result == null; i++)
            Thread.Sleep(10);
        return result.Value;
    }

    [Fact]
    public void ASetTheServerHoldsIsDownloadedIntoSongs()
    {
        byte[] package = { 0x50, 0x4b, 5, 6, 1, 2, 3 };
        File.WriteAllBytes(Path.Combine(data, "d", "77.osz"), package);
        using WebServer.Server server = new WebServer.Server(port, data);
        server.Start();

        Assert.True(download(77, "77 set.osz"));

        string file = Path.Combine(BeatmapManager.SongsDirectory, "77 set.osz");
        Assert.Equal(package, File.ReadAllBytes(file));
        File.Delete(file);
    }

    [Fact]
    public void AnErrorTheEngineReportsIsPostedToTheServer()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        using WebServer.Server server = new WebServer.Server(port, data);
        server.Start();

        GameBase.Instance.ErrorSubmission.Submit(new InvalidOperationException("boom"), "while testing");

        string errors = Path.Combine(data, "errors.txt");
        for (int i = 0; i < 500 && !File.Exists(errors); i++)
            Thread.Sleep(10);
        string[] report = File.ReadAllText(errors).Split('|');
        Assert.Equal("System.InvalidOperationException", report[2]);
        Assert.Equal("while testing", report[3]);
        Assert.Contains("boom", report[4]);
    }

    [Fact]
    public void WithTheServerDownTheDownloadFailsAndLeavesNoFile()
    {
        Assert.False(download(78, "78 set.osz"));

        Assert.False(File.Exists(Path.Combine(BeatmapManager.SongsDirectory, "78 set.osz")));
    }
}
