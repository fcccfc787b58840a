using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GeckoNet.Common;
using GeckoNet.Common.Packets.Bell;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Match;
using GeckoNet.Common.Packets.Transfer;
using osu;
using osu.Configuration;
using osu.GameModes.Online;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Online.GeckoNet;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace RetroGecko.Tests.Client.GeckoNet;

/// <summary>
/// The client's own GeckoNet client against the stand-in server, two clients in one process, each
/// connected under its own user id.
/// </summary>
[Collection("Client statics")]
public class GeckoNetTests : IDisposable
{
    private static GeckoNetServer.Server server;
    private readonly List<GeckoNetClient> clients = new List<GeckoNetClient>();

    public GeckoNetTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        if (server == null)
        {
            server = new GeckoNetServer.Server(GeckoNetConstants.PORT);
            server.Start();
        }
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager(true);
        MultiCursorsManager.Initialize();
    }

    public void Dispose()
    {
        foreach (GeckoNetClient client in clients)
            client.Dispose();
        GameBase.Instance.StopGeckoNet();
        GameBase.RunningGameMode = null;
    }

    private static void waitFor(Func<bool> condition)
    {
        for (int i = 0; i < 1000 && !condition(); i++)
        {
            GameBase.Scheduler.Update();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    private GeckoNetClient connect(int userId)
    {
        GameBase.User.Id = userId;
        GeckoNetClient client = new GeckoNetClient("127.0.0.1");
        bool connected = false;
        client.Connected += (_, _) => connected = true;
        clients.Add(client);
        waitFor(() => connected);
        return client;
    }

    private (GeckoNetClient, GeckoNetClient) connectPairInMatch(int firstId, int matchId)
    {
        GeckoNetClient a = connect(firstId);
        GeckoNetClient b = connect(firstId + 1);
        waitFor(() => a.Users.Any(u => u.UserId == firstId + 1));
        a.Send(new ClientJoinMatch { MatchId = matchId });
        Thread.Sleep(50);
        b.Send(new ClientJoinMatch { MatchId = matchId });
        waitFor(() => MultiCursorsManager.GetOrCreateCursor(firstId) != null && b.Users.Count > 0);
        Thread.Sleep(100);
        GameBase.Scheduler.Update();
        return (a, b);
    }

    [Fact]
    public void ConnectsAndAnswersThePing()
    {
        server.PingInterval = TimeSpan.FromMilliseconds(100);
        connect(101);
        int pongs = server.PongsReceived;

        waitFor(() => server.PongsReceived > pongs);
    }

    [Fact]
    public void OtherClientsCursorFollowsTheirPointer()
    {
        (GeckoNetClient a, _) = connectPairInMatch(201, 7);

        a.Send(new ClientSharedPosition { X = 16384, Y = 8192, Type = SharedPositionType.Cursor });

        Vector2 expected = new Vector2(16384 / 32767f * GameBase.WindowWidthScaled, 8192 / 32767f * GameBase.WindowHeightScaled) * GameBase.WindowRatio;
        waitFor(() => MultiCursorsManager.GetOrCreateCursor(201).SpriteCollection[0].Transformations
            .Any(t => t.Type == TransformationType.Movement && Vector2.Distance(t.EndVector, expected) < 0.5f));
    }

    [Fact]
    public void RingingTheBellNotifiesTheOtherClient()
    {
        (GeckoNetClient a, _) = connectPairInMatch(301, 8);

        a.Send(new ClientRingBell { UserId = 302 });

        waitFor(() => GameBase.spriteManagerOverlayHighest.SpriteList.OfType<pText>().Any(t => t.Text.Contains("ringing your bell")));
    }

    [Fact]
    public void CursorFileReachesTheOtherClientInSlices()
    {
        (GeckoNetClient a, GeckoNetClient b) = connectPairInMatch(401, 9);
        byte[] received = null;
        b.TransferManager.CompletedTransfer += (_, t) => received = t.ToArray();
        byte[] png = noisePng(); // several 32 KiB slices

        a.TransferManager.RequestTransfer(png, TransferType.Cursor, TransferDirection.Upload, "cursor", null);

        waitFor(() => received != null);
        Assert.True(png.Length > 2 * GeckoNetConstants.MAX_SLICE_SIZE);
        Assert.Equal(png, received);
        Assert.NotNull(MultiCursorsManager.Cache.GetCursor(401, "cursor"));
    }

    [Fact]
    public void AskPippiShowsTheStreamedReply()
    {
        ConfigManager.sBanchoHost = "127.0.0.1";
        GameBase.User.Id = 501;
        GameBase.Instance.StartGeckoNet();
        bool connected = false;
        GameBase.Instance.GeckoNet.Connected += (_, _) => connected = true;
        waitFor(() => connected);
        AskPippi pippi = new AskPippi(GameBase.Instance);
        GameBase.RunningGameMode = pippi;
        pippi.Initialize();
        pTextBox input = (pTextBox)typeof(AskPippi).GetField("_input", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pippi);
        waitFor(() => !input.ReadOnly);

        input.Text = "what is a gecko?";
        typeof(AskPippi).GetMethod("InputOnCommit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pippi, new object[] { input, true });

        pScrollableArea area = (pScrollableArea)typeof(AskPippi).GetField("_area", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pippi);
        waitFor(() => !input.ReadOnly && area.SpriteManager.SpriteList.OfType<pText>().Any(t => t.Text.Contains("\"gecko?\"")));
    }

    private static byte[] noisePng()
    {
        Random random = new Random(1);
        using Bitmap bitmap = new Bitmap(160, 160);
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
                bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(255, random.Next(256), random.Next(256), random.Next(256)));
        using MemoryStream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        return stream.ToArray();
    }
}
