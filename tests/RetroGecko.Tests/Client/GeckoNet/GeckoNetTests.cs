using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GeckoNet.Common;
using GeckoNet.Common.Data.Ai;
using GeckoNet.Common.Packets.Bell;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Match;
using GeckoNet.Common.Packets.Transfer;
using osu;
using osu.Graphics.Sprites;
using osu.Online;
using osu.Online.Drawable;
using osu.Online.GeckoNet;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.GameModes.Online;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using osu_common;
using Xunit;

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
            server = new GeckoNetServer.Server(0);
            server.Start();
        }
        ConfigManager.sGeckoNetPort = server.Port;
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager(true);
        GameBase.Status ??= new osu.Overlays.Drawable.StatusOverlay();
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

    [Fact]
    public void ConnectsAndAnswersThePing()
    {
        server.PingInterval = TimeSpan.FromMilliseconds(100);
        connect(101);
        int pongs = server.PongsReceived;

        waitFor(() => server.PongsReceived > pongs);
    }

    [Fact]
    public void OverTheWebSocketBanchoTheClientJoinsGeckoNetOnItsHost()
    {
        GameBase.User.Id = 121;
        ConfigManager.sBanchoHost = string.Empty;
        ConfigManager.sWebSocketBanchoHost = "ws://127.0.0.1:" + FreePort.Next();
        try
        {
            GameBase.Instance.StartGeckoNet();
        }
        finally
        {
            ConfigManager.sBanchoHost = "127.0.0.1";
        }
        bool connected = false;
        GameBase.Instance.GeckoNet.Connected += (_, _) => connected = true;

        waitFor(() => connected);
    }

    [Fact]
    public void APointerMovingAtLoginLeavesTheClientItsSessionAndUser()
    {
        GameBase.User.Id = 111;
        GeckoNetClient client = new GeckoNetClient("127.0.0.1");
        clients.Add(client);
        Thread.Sleep(200); // the server's hello waits on the scheduler

        // the pointer's positions come faster than the GeckoNet thread writes them, so it is in the middle of a datagram when the hello is handled
        DateTime end = DateTime.UtcNow.AddMilliseconds(5);
        for (short x = 0; DateTime.UtcNow < end; x++)
            client.Send(new ClientSharedPosition { X = x, Y = 100, Type = SharedPositionType.MouseButton0 });

        waitFor(() => client.AiStatus == AiStatus.Online); // told once the server knows the client's user
    }

    [Fact]
    public void CursorFileReachesTheOtherClientInSlices()
    {
        GeckoNetClient a = connect(401);
        GeckoNetClient b = connect(402);
        waitFor(() => a.Users.Any(u => u.UserId == 402));
        byte[] received = null;
        b.TransferManager.CompletedTransfer += (_, t) => received = t.ToArray();
        byte[] png = noisePng(); // several 32 KiB slices

        a.TransferManager.RequestTransfer(png, TransferType.Cursor, TransferDirection.Upload, "cursor", 402);

        waitFor(() => received != null);
        Assert.True(png.Length > 2 * GeckoNetConstants.MAX_SLICE_SIZE);
        Assert.Equal(png, received);
        Assert.NotNull(MultiCursorsManager.Cache.GetCursor(401, "cursor"));
    }

    [Fact]
    public void SharedCursorIsDrawnWhereTheOtherPlayerPoints()
    {
        GeckoNetClient a = connect(421);
        GeckoNetClient b = connect(422);
        waitFor(() => a.Users.Any(u => u.UserId == 422));
        a.Send(new ClientJoinMatch { MatchId = 42 });
        b.Send(new ClientJoinMatch { MatchId = 42 });

        pSprite cursor;
        using (var window = new osu.Graphics.OpenGl.OsuGlControl(OpenTK.Graphics.GraphicsMode.Default, 2, 1, OpenTK.Graphics.GraphicsContextFlags.Default))
        {
            Assert.NotEqual(IntPtr.Zero, window.Handle); // the window's GL context, into which the cursors' textures load
            cursor = MultiCursorsManager.GetOrCreateCursor(422).SpriteCollection[0];
            waitFor(() =>
            {
                // sent until both joins have reached the server: half across, a quarter down
                b.Send(new ClientSharedPosition { X = 16383, Y = 8191, Type = SharedPositionType.MouseButton0 });
                return cursor.Transformations.Count > 0;
            });
        }
        GameBase.Time += 1000;
        cursor.Update();

        Microsoft.Xna.Framework.Vector2 shown = cursor.FieldToWindow(cursor.CurrentPosition, false);
        Assert.Equal(GameBase.WindowWidth / 2f, shown.X, 0);
        Assert.Equal(GameBase.WindowHeight / 4f, shown.Y, 0);
    }

    [Fact]
    public void AMatchShownBeforeTheSessionIsJoinedOnceConnected()
    {
        GeckoNetClient other = connect(432);
        other.Send(new ClientJoinMatch { MatchId = 43 });
        MatchSetup.Match = new ClientSideMatch(MatchTypes.Standard, MatchScoringTypes.Score, MatchTeamTypes.HeadToHead, PlayModes.Osu,
            "game", string.Empty, 8, string.Empty, string.Empty, 0, Mods.None, 431) { matchId = 43 };
        GameBase.Mode = OsuModes.MatchSetup;
        MethodInfo update = typeof(GameBase).GetMethod("updateGeckoNet", BindingFlags.NonPublic | BindingFlags.Instance);
        var cursors = (System.Collections.IDictionary)typeof(MultiCursorsManager).GetField("_cursors", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        try
        {
            using var window = new osu.Graphics.OpenGl.OsuGlControl(OpenTK.Graphics.GraphicsMode.Default, 2, 1, OpenTK.Graphics.GraphicsContextFlags.Default);
            Assert.NotEqual(IntPtr.Zero, window.Handle); // the cursors' textures load into its GL context
            MultiCursorsManager.AddUser(439); // a cursor of the room before a reconnection
            GameBase.User.Id = 431;
            GameBase.Instance.StartGeckoNet();
            update.Invoke(GameBase.Instance, null); // the match is shown before the server's hello (or after a reconnection)

            waitFor(() =>
            {
                update.Invoke(GameBase.Instance, null);
                return cursors.Contains(431); // the other player is told that 431 joined the room
            });
            Assert.False(cursors.Contains(439));
        }
        finally
        {
            MatchSetup.Match = null;
            GameBase.Mode = OsuModes.Unknown;
        }
    }

    [Fact]
    public void RungBellShowsTheNoticeOnTheOtherClient()
    {
        if (UsersManager.GetUserById(501, false) == null)
            UsersManager.AddUser(new User { Id = 501, Name = "Ringer" });
        GeckoNetClient a = connect(501);
        connect(502);
        waitFor(() => a.Users.Any(u => u.UserId == 502));

        a.Send(new ClientRingBell { UserId = 502 });

        waitFor(() => GameBase.spriteManagerOverlayHighest.GetTagged("notice").OfType<pText>().Any(t => t.Text == "Ringer is ringing your bell!"));
    }

    [Fact]
    public void ADisabledBellShowsNoNotice()
    {
        if (UsersManager.GetUserById(511, false) == null)
            UsersManager.AddUser(new User { Id = 511, Name = "Quiet" });
        GeckoNetClient a = connect(511);
        connect(512);
        waitFor(() => a.Users.Any(u => u.UserId == 512));
        ConfigManager.sGeckoNetDisableBell = true;
        try
        {
            a.Send(new ClientRingBell { UserId = 512 });
            server.PingInterval = TimeSpan.FromMilliseconds(50);
            int pongs = server.PongsReceived;
            waitFor(() => server.PongsReceived >= pongs + 4); // pings sent after the bell were answered
        }
        finally
        {
            ConfigManager.sGeckoNetDisableBell = false;
        }

        Assert.DoesNotContain(GameBase.spriteManagerOverlayHighest.GetTagged("notice").OfType<pText>(), t => t.Text == "Quiet is ringing your bell!");
    }

    [Fact]
    public void AskPippiStreamsTheReplyToTheTypedQuestion()
    {
        GameBase.User.Id = 601;
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        GameBase.Instance.StartGeckoNet();
        bool connected = false;
        GameBase.Instance.GeckoNet.Connected += (_, _) => connected = true;
        waitFor(() => connected);
        AskPippi pippi = new AskPippi(GameBase.Instance);
        GameBase.RunningGameMode = pippi;
        pippi.Initialize();
        waitFor(() => pTextBox.Focused is { ReadOnly: false });
        pTextBox input = pTextBox.Focused;

        foreach (Keys k in new[] { Keys.H, Keys.E, Keys.L, Keys.L, Keys.O, Keys.Enter })
            KeyboardHandler.DoKeyPressed(k);

        var area = (pScrollableArea)typeof(AskPippi).GetField("_area", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pippi);
        waitFor(() => !input.ReadOnly && area.SpriteManager.SpriteList.OfType<pText>().Any(t => t.Text.StartsWith("You said 1 words, the longest being \"hello\".")));
        pippi.Dispose();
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
