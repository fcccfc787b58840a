using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using osu;
using osu.Configuration;
using osu.GameModes.Online;
using osu.Graphics.Sprites;
using osu.Online;
using osu_common;
using osu_common.Bancho;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu_common.Helpers;
using Microsoft.Xna.Framework.Content;
using WebSocketSharp.Server;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The multiplayer lobby against the stand-in bancho server on free ports: the client logs in over the
/// WebSocket, the other player is a plain socket speaking the same packets.
/// </summary>
[Collection("Client statics")]
public class LobbyTests : IDisposable
{
    private readonly int tcpPort = freePort();
    private readonly WebSocketServer server;
    private bool? loginResult;

    public LobbyTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        int wsPort = freePort();
        server = BanchoServer.Program.Start(new BanchoServer.Server(), tcpPort, wsPort);
        ConfigManager.sBanchoHost = string.Empty;
        ConfigManager.sWebSocketBanchoHost = "ws://127.0.0.1:" + wsPort;
        BanchoClient.LoginResult += onLoginResult;
    }

    public void Dispose()
    {
        BanchoClient.LoginResult -= onLoginResult;
        BanchoClient.DisconnectImmediately();
        server.Stop();
        ConfigManager.sBanchoHost = "127.0.0.1";
        if (GameBase.RunningGameMode != null)
        {
            GameBase.Instance.Components.Remove(GameBase.RunningGameMode);
            GameBase.RunningGameMode.Dispose();
            GameBase.RunningGameMode = null;
        }
        GameBase.Mode = OsuModes.Unknown;
        GameBase.FadeState = FadeStates.Idle;
    }

    private void onLoginResult(object sender, EventArgs e) => loginResult = (bool)sender;

    private static int freePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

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

    [Fact]
    public void LeavingAMatchJoinsTheLobbyAgainSoADisbandedMatchIsGone()
    {
        ConfigManager.sUsername = "rita";
        ConfigManager.sPassword = md5("pw");
        BanchoClient.Connect();
        waitFor(() => loginResult != null);
        Assert.True(loginResult);

        using TcpClient other = new TcpClient("127.0.0.1", tcpPort);
        NetworkStream stream = other.GetStream();
        stream.ReadTimeout = 5000;
        byte[] hello = Encoding.UTF8.GetBytes("sam\n" + md5("pw") + "\nb1\n");
        stream.Write(hello, 0, hello.Length);
        int createMatch()
        {
            send(stream, RequestType.Osu_MatchCreate, new ClientSideMatch(MatchTypes.Standard, MatchScoringTypes.Score, MatchTeamTypes.HeadToHead, PlayModes.Osu,
                "sam's game", string.Empty, 8, "song", "sum", 0, Mods.None, 0));
            return new bMatch(read(stream, RequestType.Bancho_MatchJoinSuccess)).matchId;
        }

        // Joined through a plug-in (no lobby before), left by the other player, then left from the match's back button:
        // the last one out, the match is disbanded.
        int first = createMatch();
        Lobby.JoinMatch(first, string.Empty);
        waitFor(() => Lobby.Status == LobbyStatus.Setup);
        send(stream, RequestType.Osu_MatchPart, null);
        waitFor(() => MatchSetup.Match.slotUsedCount == 1);
        GameBase.ChangeModeInstant(OsuModes.MatchSetup, true);
        GameBase.RunningGameMode.Initialize();
        SpriteManager setup = (SpriteManager)typeof(MatchSetup).GetField("spriteManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.RunningGameMode);
        setup.SpriteList.Last(s => s.IsClickable).Click();
        GameBase.ChangeModeInstant(OsuModes.Lobby, true);
        GameBase.RunningGameMode.Initialize();

        int second = createMatch();
        waitFor(() => Lobby.Matches.Exists(m => m.matchId == second));
        Assert.DoesNotContain(Lobby.Matches, m => m.matchId == first);
    }

    private static void send(NetworkStream stream, RequestType type, bSerializable obj)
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
    /// Skips packets up to the first of the given type and answers its payload.
    /// </summary>
    private static SerializationReader read(NetworkStream stream, RequestType wanted)
    {
        SerializationReader sr = new SerializationReader(stream);
        while (true)
        {
            RequestType type = (RequestType)sr.ReadUInt16();
            sr.ReadBoolean();
            byte[] data = sr.ReadBytes(sr.ReadInt32());
            if (type == wanted)
                return new SerializationReader(new MemoryStream(data));
        }
    }
}
