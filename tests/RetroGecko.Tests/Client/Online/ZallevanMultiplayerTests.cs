using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using MessagePack;
using osu;
using osu.Configuration;
using osu.GameModes.Online;
using osu.Online;
using osu.Online.Social;
using osu_common;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;
using Zallevan.Multiplayer.Common;
using Zallevan.Multiplayer.Common.Data;
using Zallevan.Multiplayer.Common.Packets.Chat;
using Zallevan.Multiplayer.Common.Packets.Cursor;
using Zallevan.Multiplayer.Common.Packets.Handshake;
using Zallevan.Multiplayer.Common.Packets.Lobby;
using Zallevan.Multiplayer.Common.Packets.Presence;
using Zallevan.Multiplayer.Common.Packets.Share;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The Zallevan multiplayer client against the stand-in server, started as its callers would; the other
/// player is a plain WebSocket speaking the same packets.
/// </summary>
[Collection("Client statics")]
public class ZallevanMultiplayerTests : IDisposable
{
    private static readonly int PORT = FreePort.Next();
    private static WebSocketServer server;
    private readonly ConcurrentQueue<IPacket> received = new ConcurrentQueue<IPacket>();
    private readonly WebSocket other;

    public ZallevanMultiplayerTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        if (server == null)
        {
            server = ZallevanServer.Program.Start(new ZallevanServer.Server(), PORT);
            ConfigManager.gServerUrl = $"ws://127.0.0.1:{PORT}/zallevan_mp";
            ConfigManager.sUsername = "zallevan one";
            ZallevanMultiplayerClient.Initialize();
            ZallevanMultiplayerClient.Connect();
        }
        waitFor(() => ZallevanMultiplayerClient.InitializationComplete);

        other = new WebSocket($"ws://127.0.0.1:{PORT}/zallevan_mp");
        other.OnMessage += (_, e) => received.Enqueue(MessagePackSerializer.Deserialize<IPacket>(e.RawData));
        other.Connect();
        send(new ClientHello { UserId = 77, Username = "zallevan two", ClientName = "test" });
    }

    public void Dispose()
    {
        other.Close();
        waitFor(() => UsersManager.GetUserById(77, false) == null);
    }

    private void send(IPacket packet) => other.Send(MessagePackSerializer.Serialize(packet));

    private T receive<T>(Func<T, bool> match) where T : class, IPacket
    {
        T found = null;
        waitFor(() => (found = received.OfType<T>().FirstOrDefault(match)) != null);
        return found;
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

    [Fact]
    public void TwoClientsMeetThroughTheServer()
    {
        waitFor(() => UsersManager.GetUserById(77, false)?.Name == "zallevan two");
        Assert.Equal("test", UsersManager.GetUserById(77, false).ClientName);
        receive<ServerNewPlayer>(p => p.Player.UserId == ZallevanMultiplayerClient.UserId && p.Player.Username == "zallevan one");
    }

    [Fact]
    public void AMatchOfTheOtherClientIsJoinedWithItsPasswordAndLeft()
    {
        send(new ClientCreateMatch { Match = new Match { GameName = "vs", Password = "pw", PlayMode = PlayModes.Osu } });
        int matchId = receive<ServerMatchJoinSuccess>(_ => true).Match.MatchId;

        MatchSetup.Match = null;
        ZallevanMultiplayerClient.RequestJoinMatch(matchId, "pw");
        waitFor(() => MatchSetup.Match != null);
        Assert.Equal(matchId, MatchSetup.Match.matchId);
        Assert.Equal(0, MatchSetup.Match.findPlayerFromId(77));
        Assert.Equal(1, MatchSetup.Match.findPlayerFromId(ZallevanMultiplayerClient.UserId));
        Assert.Equal(77, MatchSetup.Match.hostId);

        ZallevanMultiplayerClient.LeaveMatch();
        // The first update the other client gets is of the join; only the leave's update lacks the client.
        receive<ServerUpdateMatch>(u => u.Match.MatchId == matchId && !u.Match.SlotId.Contains(ZallevanMultiplayerClient.UserId));
    }

    [Fact]
    public void ChatLinesAndCursorPositionsCrossOver()
    {
        send(new ClientSendMessage { Message = new ChannelMessage { ChannelName = "#osu", Content = "hello from two" } });
        waitFor(() => ChatEngine.channels.Any(c => c.Name == "#osu" && c.messageBuffer.Any(m => m.Content == "hello from two")));

        ZallevanMultiplayerClient.SendSharedPosition(new ClientSharedPosition { X = 100, Y = 200, Type = SharedPositionType.Move });
        receive<ServerSharedPosition>(p => p.UserId == ZallevanMultiplayerClient.UserId && p.X == 100 && p.Y == 200);
    }

    [Fact]
    public void AMissingBeatmapIsRefusedAndAPackedOneLandsInSongs()
    {
        send(new ClientShareBeatmapRequest { UserId = ZallevanMultiplayerClient.UserId, BeatmapHash = "no such map", BeatmapId = 123456 });
        receive<ServerShareFail>(_ => true);

        // The client packs a folder for the other player, who hands the package back.
        string source = Path.Combine(Path.GetTempPath(), "zallevan share source");
        Directory.CreateDirectory(source);
        File.WriteAllText(Path.Combine(source, "map.osu"), "osu file format v14");
        GameBase.PackageAndShare("zallevan shared", source, 77, PackageType.Beatmap);
        ServerSharePackage package = receive<ServerSharePackage>(_ => true);
        send(new ClientSharePackageUpload { UserId = ZallevanMultiplayerClient.UserId, PackageType = package.PackageType, PackageData = package.PackageData, Name = package.Name });
        string folder = Path.Combine(OsuMain.UserPath, "Songs", "zallevan shared");
        waitFor(() => File.Exists(Path.Combine(folder, "map.osu")));
        Directory.Delete(folder, true);
        Directory.Delete(source, true);
    }
}
