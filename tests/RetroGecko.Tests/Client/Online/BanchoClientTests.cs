using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using osu;
using osu.Configuration;
using osu.Online;
using osu.Online.Social;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu_common.Helpers;
using WebSocketSharp.Server;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The client's bancho connection against the stand-in server; a second client is a plain socket
/// speaking the same packets.
/// </summary>
[Collection("Client statics")]
public class BanchoClientTests : IDisposable
{
    private const int WS_PORT = 18080;
    private static WebSocketServer server;
    private bool? loginResult;

    public BanchoClientTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        if (server == null)
            server = BanchoServer.Program.Start(new BanchoServer.Server(), 10000, WS_PORT);

        ConfigManager.sBanchoHost = "127.0.0.1";
        BanchoClient.LoginResult += onLoginResult;
    }

    public void Dispose()
    {
        BanchoClient.LoginResult -= onLoginResult;
        BanchoClient.DisconnectImmediately();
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

        using TcpClient other = new TcpClient("127.0.0.1", 10000);
        NetworkStream stream = other.GetStream();
        byte[] hello = Encoding.UTF8.GetBytes("erin\n" + md5("pw") + "\nb1\n");
        stream.Write(hello, 0, hello.Length);

        waitFor(() => UsersManager.GetUserByName("erin")?.Connected == true);

        MemoryStream ms = new MemoryStream();
        SerializationWriter sw = new SerializationWriter(ms);
        MemoryStream payload = new MemoryStream();
        new bMessage(null, "dave", "hi dave").WriteToStream(new SerializationWriter(payload));
        sw.Write((ushort)RequestType.Osu_SendIrcMessagePrivate);
        sw.Write(false);
        sw.Write((int)payload.Length);
        sw.Write(payload.ToArray());
        stream.Write(ms.ToArray(), 0, (int)ms.Length);

        waitFor(() => ChatEngine.channels.Find(c => c.Name == "erin")?.messageBuffer.Count == 1);

        Channel osuChannel = ChatEngine.channels.Find(c => c.Name == "#osu");
        ChatEngine.SendMessage(osuChannel, "hello #osu");

        SerializationReader sr = new SerializationReader(stream);
        stream.ReadTimeout = 5000;
        while (true)
        {
            RequestType type = (RequestType)sr.ReadUInt16();
            sr.ReadBoolean();
            byte[] data = sr.ReadBytes(sr.ReadInt32());
            if (type != RequestType.Bancho_SendMessage)
                continue;

            bMessage received = new bMessage(new SerializationReader(new MemoryStream(data)));
            Assert.Equal("dave", received.sender);
            Assert.Equal("hello #osu", received.message);
            break;
        }
    }
}
