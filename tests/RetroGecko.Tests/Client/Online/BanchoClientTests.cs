using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using osu;
using osu.Configuration;
using osu.GameModes.Online;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.Input;
using osu.Input.Handlers;
using osu.Online;
using osu.Online.Social;
using osu_common;
using osu_common.Bancho;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu_common.Helpers;
using WebSocketSharp.Server;
using osu.Graphics.UserInterface;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The client's bancho connection against the stand-in server; a second client is a plain socket
/// speaking the same packets.
/// </summary>
[Collection("Client statics")]
public class BanchoClientTests : IDisposable
{
    private static readonly int TCP_PORT = FreePort.Next(), WS_PORT = FreePort.Next();
    private static WebSocketServer server;
    private bool? loginResult;

    public BanchoClientTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        if (server == null)
            server = BanchoServer.Program.Start(new BanchoServer.Server(), TCP_PORT, WS_PORT);

        ConfigManager.sBanchoHost = "127.0.0.1";
        ConfigManager.sBanchoPort = TCP_PORT;
        BanchoClient.LoginResult += onLoginResult;
    }

    public void Dispose()
    {
        BanchoClient.LoginResult -= onLoginResult;
        BanchoClient.DisconnectImmediately();
        GameBase.FadeState = FadeStates.Idle;
    }

    private void onLoginResult(object sender, EventArgs e) => loginResult = (bool)sender;

    private static string md5(string s)
    {
        using MD5 md5 = MD5.Create();
        return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "").ToLowerInvariant();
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

    private bool login(string name, string password)
    {
        loginResult = null;
        ConfigManager.sUsername = name;
        ConfigManager.sPassword = md5(password);
        BanchoClient.Connect();
        waitFor(() => loginResult != null);
        return loginResult.Value;
    }

    [Fact]
    public void LoginSucceedsAndAWrongPasswordIsRefused()
    {
        Assert.True(login("alice", "right"));
        Assert.True(BanchoClient.Connected);
        Assert.True(GameBase.User.Id > 0);
        waitFor(() => BanchoClient.PermissionsReceivedOnce);

        BanchoClient.DisconnectImmediately();
        Assert.False(login("alice", "wrong"));
        Assert.False(BanchoClient.Connected);
        Assert.True(BanchoClient.DisableBancho);
    }

    [Fact]
    public void TheLoginScreensLogInWithTheRememberedPasswordLogsInWhileOffline()
    {
        Assert.True(login("erin", "pw"));
        BanchoClient.DisconnectImmediately();
        GameBase.content ??= new Microsoft.Xna.Framework.Content.ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        OnlineLogin screen = new OnlineLogin(GameBase.Instance);
        screen.Initialize();
        try
        {
            // The password box shows a stand-in for the remembered one; Enter presses Log in.
            KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter);
        }
        finally
        {
            screen.Dispose();
        }

        loginResult = null;
        BanchoClient.Connect();
        waitFor(() => loginResult != null);
        Assert.True(loginResult.Value);
    }

    [Fact]
    public void AfterARefusedLoginTheLoginScreensPasswordTypedNextReplacesTheWrongOne()
    {
        Assert.True(login("gina", "right"));
        BanchoClient.DisconnectImmediately();
        ConfigManager.sPassword = string.Empty;
        GameBase.content ??= new Microsoft.Xna.Framework.Content.ResourceContentManager(GameBase.Instance.Services, osu.Resource1.ResourceManager);
        OnlineLogin screen = new OnlineLogin(GameBase.Instance);
        screen.Initialize();
        try
        {
            loginResult = null;
            foreach (Keys key in new[] { Keys.X, Keys.Enter })
                osu.Input.Handlers.KeyboardHandler.DoKeyPressed(key);
            waitFor(() => loginResult == false);

            foreach (Keys key in new[] { Keys.R, Keys.I, Keys.G, Keys.H, Keys.T })
                osu.Input.Handlers.KeyboardHandler.DoKeyPressed(key);
            Assert.Equal("right", ((pTextBox[])typeof(OnlineLogin).GetField("_focusOrder",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen))[1].Text);
        }
        finally
        {
            screen.Dispose();
        }
    }

    [Fact]
    public void APlugInSeesTheUserOnlyWhileLoggedIn()
    {
        var game = new osu.PluginSupport.OsuGameInterface(GameBase.Instance);
        Assert.True(login("fay", "pw"));
        Assert.Equal(GameBase.User.Id, game.CurrentUser?.Id);

        BanchoClient.DisconnectImmediately();
        Assert.Null(game.CurrentUser);
    }

    [Fact]
    public void WebSocketConnectorLogsIn()
    {
        ConfigManager.sBanchoHost = string.Empty;
        ConfigManager.sWebSocketBanchoHost = "ws://127.0.0.1:" + WS_PORT;

        Assert.True(login("carol", "pw"));
    }

    [Fact]
    public void ChatAndPresenceReachTheOtherClient()
    {
        Assert.True(login("dave", "pw"));

        using RawClient other = new RawClient("erin");
        waitFor(() => UsersManager.GetUserByName("erin")?.Connected == true);

        other.Send(RequestType.Osu_SendIrcMessagePrivate, new bMessage(null, "dave", "hi dave"));
        waitFor(() => ChatEngine.channels.Find(c => c.Name == "erin")?.messageBuffer.Count == 1);

        // A line this long goes out gzipped over TCP.
        string line = "hello #osu " + new string('o', 200);
        Channel osuChannel = ChatEngine.channels.Find(c => c.Name == "#osu");
        ChatEngine.SendMessage(osuChannel, line);

        bMessage received = new bMessage(other.Read(RequestType.Bancho_SendMessage));
        Assert.Equal("dave", received.sender);
        Assert.Equal(line, received.message);

        // A player who quits is no longer found by name.
        other.Dispose();
        waitFor(() => UsersManager.GetUserByName("erin") == null);
    }

    [Fact]
    public void TheOnlineTabsChatTogglesAnnounceLinesThatNameThePlayerAndTickNewLines()
    {
        GameBase.spriteManagerOverlay ??= new osu.Graphics.Sprites.SpriteManager();
        GameBase.spriteManagerOverlayHighest ??= new osu.Graphics.Sprites.SpriteManager();
        Assert.True(login("gail", "pw"));
        using RawClient other = new RawClient("hank");
        other.Send(RequestType.Osu_ChannelJoin, new bString("#osu"));

        ConfigManager.sTicker = true;
        try
        {
            other.Send(RequestType.Osu_SendIrcMessage, new bMessage(null, "#osu", "where is Gail?"));
            waitFor(() => notices().Contains("hank: where is Gail?"));
            waitFor(() => ticker() == "hank: where is Gail?");

            ConfigManager.sChatHighlightName = ConfigManager.sTicker = false;
            other.Send(RequestType.Osu_SendIrcMessage, new bMessage(null, "#osu", "gail, hello"));
            waitFor(() => ChatEngine.channels.Find(c => c.Name == "#osu")?.messageBuffer.Exists(m => m.Content == "gail, hello") == true);
            GameBase.Scheduler.Update();
            Assert.DoesNotContain("hank: gail, hello", notices());
            Assert.Equal("hank: where is Gail?", ticker());
        }
        finally
        {
            ConfigManager.sChatHighlightName = true;
            ConfigManager.sTicker = false;
        }
    }

    private static string ticker() =>
        GameBase.spriteManagerOverlay.SpriteList.OfType<osu.Graphics.Sprites.pText>().LastOrDefault(t => t.Text.StartsWith("hank: "))?.Text;

    private static string[] notices() =>
        GameBase.spriteManagerOverlayHighest.GetTagged("notice").OfType<osu.Graphics.Sprites.pText>().Select(t => t.Text).ToArray();

    [Fact]
    public void OneReadHandsOnEveryPacketItHoldsPlainOrGzipped()
    {
        MemoryStream ms = new MemoryStream();
        SerializationWriter sw = new SerializationWriter(ms);
        foreach (bool gzip in new[] { false, true })
        {
            MemoryStream payload = new MemoryStream();
            new bMessage("zed", "#packets", gzip ? "second" : "first").WriteToStream(new SerializationWriter(payload));
            byte[] data = payload.ToArray();
            if (gzip)
            {
                MemoryStream compressed = new MemoryStream();
                using (GZipStream stream = new GZipStream(compressed, CompressionMode.Compress))
                    stream.Write(data, 0, data.Length);
                data = compressed.ToArray();
            }
            sw.Write((ushort)RequestType.Bancho_SendMessage);
            sw.Write(gzip);
            sw.Write(data.Length);
            sw.Write(data);
        }
        ms.Position = 0;

        BanchoClient.ProcessRawPacket(ms);

        Assert.Equal(new[] { "first", "second" }, ChatEngine.channels.Find(c => c.Name == "#packets").messageBuffer.ConvertAll(m => m.Content));
    }

    [Fact]
    public void MatchIsCreatedJoinedAndLeftByTwoClients()
    {
        Assert.True(login("hank", "pw"));
        Lobby.JoinLobby();

        using RawClient other = new RawClient("ivy");
        other.Send(RequestType.Osu_LobbyJoin, null);
        waitFor(() => UsersManager.GetUserByName("ivy")?.Connected == true);

        Lobby.CreateMatch(new ClientSideMatch(MatchTypes.Standard, MatchScoringTypes.Score, MatchTeamTypes.HeadToHead, PlayModes.Osu,
            "hank's game", string.Empty, 8, "song", "sum", 0, Mods.None, GameBase.User.Id));
        // The match is set on the receiving thread just before the status.
        waitFor(() => Lobby.Status == LobbyStatus.Setup);
        Assert.NotNull(MatchSetup.Match);
        int matchId = MatchSetup.Match.matchId;

        bMatch listed = new bMatch(other.Read(RequestType.Bancho_MatchNew, RequestType.Bancho_MatchUpdate));
        Assert.Equal(matchId, listed.matchId);
        other.Send(RequestType.Osu_MatchJoin, new bMatchJoin(matchId, string.Empty));
        waitFor(() => MatchSetup.Match.slotUsedCount == 2);
        Assert.Equal("ivy", MatchSetup.Match.UserSlots[1].Name);

        other.Send(RequestType.Osu_MatchPart, null);
        waitFor(() => MatchSetup.Match.slotUsedCount == 1);

        Lobby.LeaveMatch();
        Assert.Null(MatchSetup.Match);
        waitFor(() => !Lobby.Matches.Exists(m => m.matchId == matchId));
        Lobby.PartLobby();
    }

    [Fact]
    public void WatchedPlaysReplayLinesBecomeTheReplayShown()
    {
        Assert.True(login("kim", "pw"));
        using RawClient other = new RawClient("lou");
        other.Send(RequestType.Osu_SendUserStatus, new bStatusUpdate { status = bStatus.Playing, beatmapChecksum = "watched-map" });
        waitFor(() => UsersManager.GetUserByName("lou")?.Status.beatmapChecksum == "watched-map");
        Beatmap beatmap = new Beatmap { BeatmapChecksum = "watched-map" };
        BeatmapManager.BeatmapAvailable.Add(beatmap);

        try
        {
            StreamingManager.StartSpectating(UsersManager.GetUserByName("lou"));
            Assert.Equal(GameBase.User.Id, new bInt(other.Read(RequestType.Bancho_SpectatorJoined)).number);

            // Lines before the first sync have no song time to count from.
            other.Send(RequestType.Osu_SendIrcMessage, new bMessage(null, ChatEngine.ChannelReplay, "5|1|1|0,"));
            other.Send(RequestType.Osu_SendIrcMessage, new bMessage(null, ChatEngine.ChannelReplay, "SYNC|2000"));
            other.Send(RequestType.Osu_SendIrcMessage, new bMessage(null, ChatEngine.ChannelReplay, "16|10.5|20|1,20|30|40|0,"));
            waitFor(() => InputManager.ReplayScore?.replay.Count == 2);

            Assert.Same(beatmap, BeatmapManager.Current);
            Assert.True(InputManager.ReplayMode && InputManager.ReplayStreaming);
            Assert.Equal(2000, InputManager.ReplayStreamingStart);
            bReplayFrame first = InputManager.ReplayScore.replay[0];
            Assert.Equal(2016, first.time);
            Assert.Equal(10.5f, first.mouseX);
            Assert.Equal(20f, first.mouseY);
            Assert.Equal(pButtonState.Left1, first.buttonState);
            Assert.Equal(2036, InputManager.ReplayScore.replay[1].time);

            // After the end the play stays a stream, so its results show the watched play's score.
            other.Send(RequestType.Osu_SendIrcMessage, new bMessage(null, ChatEngine.ChannelReplay, "END"));
            waitFor(() => (int)typeof(StreamingManager).GetField("streamTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null) == -1);
            Assert.True(InputManager.ReplayStreaming);
        }
        finally
        {
            StreamingManager.StopSpectating(false);
            BeatmapManager.BeatmapAvailable.Remove(beatmap);
            BeatmapManager.Current = null;
            InputManager.ReplayMode = InputManager.ReplayStreaming = false;
            InputManager.ReplayScore = null;
        }
    }

    [Fact]
    public void APlayersReplayLinesReachOnlyThoseWhoWatchIt()
    {
        Assert.True(login("max", "pw"));
        using RawClient watcher = new RawClient("nina");
        using RawClient bystander = new RawClient("otto");
        bystander.Send(RequestType.Osu_ChannelJoin, new bString(ChatEngine.ChannelReplay));
        waitFor(() => UsersManager.GetUserByName("otto")?.Connected == true);

        watcher.Send(RequestType.Osu_StartSpectating, new bInt(GameBase.User.Id));
        waitFor(() => ChatEngine.StreamMyReplay);
        Assert.True(Player.queueSync);

        ChatEngine.SendMessageRaw(ChatEngine.ChannelReplay, "SYNC|0");
        bMessage line = new bMessage(watcher.Read(RequestType.Bancho_SendMessage));
        Assert.Equal("max", line.sender);
        Assert.Equal("SYNC|0", line.message);
        Assert.Throws<IOException>(() => bystander.Read(RequestType.Bancho_SendMessage));
        Player.queueSync = false;
    }

    /// <summary>
    /// A second client speaking the packets over a plain socket.
    /// </summary>
    private class RawClient : IDisposable
    {
        private readonly TcpClient client = new TcpClient("127.0.0.1", TCP_PORT);
        private readonly NetworkStream stream;

        public RawClient(string name)
        {
            stream = client.GetStream();
            stream.ReadTimeout = 2000;
            byte[] hello = Encoding.UTF8.GetBytes(name + "\n" + md5("pw") + "\nb1\n");
            stream.Write(hello, 0, hello.Length);
        }

        public void Send(RequestType type, bSerializable obj)
        {
            MemoryStream payload = new MemoryStream();
            obj?.WriteToStream(new SerializationWriter(payload));
            MemoryStream ms = new MemoryStream();
            SerializationWriter sw = new SerializationWriter(ms);
            sw.Write((ushort)type);
            sw.Write(false);
            sw.Write((int)payload.Length);
            sw.Write(payload.ToArray());
            stream.Write(ms.ToArray(), 0, (int)ms.Length);
        }

        /// <summary>
        /// Skips packets up to the first of the given types and answers its payload.
        /// </summary>
        public SerializationReader Read(params RequestType[] types)
        {
            SerializationReader sr = new SerializationReader(stream);
            while (true)
            {
                RequestType type = (RequestType)sr.ReadUInt16();
                sr.ReadBoolean();
                byte[] data = sr.ReadBytes(sr.ReadInt32());
                if (Array.IndexOf(types, type) >= 0)
                    return new SerializationReader(new MemoryStream(data));
            }
        }

        public void Dispose() => client.Close();
    }
}
