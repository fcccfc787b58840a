using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Threading;
using GeckoEngine;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Constants;
using osu.GameModes.Online;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics.Notifications;
using osu.Online.Drawable;
using osu.Online.Social;
using osu_common;
using osu_common.Bancho;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu_common.Helpers;

namespace osu.Online;

/// <summary>
/// The connection to bancho. A thread logs in with the configured name and password through a
/// connector, sends queued requests and hands the server's packets on to the user list, chat,
/// spectating and the lobby. A packet is its type (ushort), whether it is gzipped (bool), the
/// payload length (int) and the payload.
/// </summary>
internal static class BanchoClient
{
    private const int RETRY_DELAY = 5000;
    private const int COMPRESSION_THRESHOLD = 150;

    /// <summary>
    /// True once the server has accepted the login.
    /// </summary>
    internal static bool Connected;

    /// <summary>
    /// Stops connection attempts; set after a refused login until new details are entered.
    /// </summary>
    internal static bool DisableBancho;

    /// <summary>
    /// Milliseconds left before the next connection attempt.
    /// </summary>
    internal static int PingTimeout;

    internal static bool PermissionsReceivedOnce;
    internal static Permissions Permission;

    /// <summary>
    /// Raised on the update thread after a login attempt; the sender is the boxed result.
    /// </summary>
    internal static event EventHandler LoginResult;

    private static IBanchoConnector connector;
    private static readonly Queue<KeyValuePair<RequestType, bSerializable>> requests = new Queue<KeyValuePair<RequestType, bSerializable>>();
    private static Thread thread;
    private static bool disconnectQueued;
    private static bool reconnectQueued;
    private static int lastTick;

    /// <summary>
    /// Starts the connection thread, which connects whenever a name and password are set.
    /// </summary>
    internal static void Initialize()
    {
        if (thread != null)
            return;

        lastTick = Environment.TickCount;
        thread = new Thread(run) { IsBackground = true, Name = "Bancho" };
        thread.Start();
    }

    /// <summary>
    /// Connects as soon as possible with the configured details.
    /// </summary>
    internal static void Connect()
    {
        DisableBancho = false;
        PingTimeout = 0;
        Initialize();
    }

    internal static void Reconnect() => QueueDisconnect(true);

    internal static void QueueDisconnect(bool reconnect = false)
    {
        reconnectQueued = reconnect;
        disconnectQueued = true;
    }

    /// <summary>
    /// Disconnects now and makes no further attempt until Connect is called or new details are entered.
    /// </summary>
    internal static void DisconnectImmediately()
    {
        DisableBancho = true;
        Disconnect(false);
    }

    /// <summary>
    /// Closes the connection and forgets the users; with reconnect the next attempt starts at once.
    /// </summary>
    internal static void Disconnect(bool reconnect)
    {
        IBanchoConnector closing = connector;
        connector = null;
        bool wasConnected = Connected;
        Connected = GameBase.HasLogin = false;

        lock (requests)
            requests.Clear();

        closing?.Dispose();
        disconnectQueued = false;
        if (wasConnected)
        {
            StreamingManager.Reset();
            Lobby.Reset();
            UsersManager.ResetUsers();
        }

        PingTimeout = reconnect ? 0 : RETRY_DELAY;
    }

    internal static void FailConnection(string message)
    {
        GameBase.Instance.Logger.LogError(GeckoCategory.Online, message);
        GameBase.Scheduler.Add(() => NotificationManager.ShowMessage(message));
        QueueDisconnect();
    }

    internal static void HandleException(Exception e, string source)
    {
        GameBase.Instance.Logger.LogError(GeckoCategory.Online, $"{source}: {e}");
    }

    internal static User GetUserById(int id, bool fill = true) => UsersManager.GetUserById(id, fill);

    internal static void SendRequest(RequestType type, bSerializable obj)
    {
        lock (requests)
            requests.Enqueue(new KeyValuePair<RequestType, bSerializable>(type, obj));
    }

    /// <summary>
    /// Tells the server what the player is doing now, judged from the current screen, and on which beatmap.
    /// </summary>
    internal static void UpdateStatus()
    {
        switch (GameBase.Mode)
        {
            case OsuModes.Edit:
                UpdateStatus(bStatus.Editing);
                break;
            case OsuModes.Play:
                UpdateStatus(StreamingManager.CurrentlySpectating != null ? bStatus.Watching : bStatus.Playing);
                break;
            case OsuModes.Lobby:
                UpdateStatus(bStatus.Lobby);
                break;
            case OsuModes.MatchSetup:
                UpdateStatus(bStatus.Multiplayer);
                break;
            default:
                UpdateStatus(bStatus.Idle);
                break;
        }
    }

    internal static void UpdateStatus(bStatus status)
    {
        GameBase.User.Status.status = status;
        GameBase.User.Status.beatmapChecksum = BeatmapManager.Current?.BeatmapChecksum ?? string.Empty;
        GameBase.User.Status.currentMods = ModManager.ModStatus;
        SendRequest(RequestType.Osu_SendUserStatus, GameBase.User.Status);
        GameBase.Discord?.UpdateStatus(GameModes.Play.Player.Mode, status, BeatmapManager.Current?.DisplayTitleFull ?? string.Empty);
    }

    /// <summary>
    /// Sends the login: name, password hash and build, one a line.
    /// </summary>
    internal static void OnBanchoOpen()
    {
        connector.Send(ConfigManager.sUsername.Value + "\n" + ConfigManager.sPassword + "\n" + General.BUILD_NAME + "\n");
    }

    /// <summary>
    /// Reads every whole packet the stream holds and handles each.
    /// </summary>
    internal static void ProcessRawPacket(Stream s)
    {
        SerializationReader sr = new SerializationReader(s);
        do
        {
            RequestType type = (RequestType)sr.ReadUInt16();
            bool compressed = sr.ReadBoolean();
            byte[] data = sr.ReadBytes(sr.ReadInt32());

            using MemoryStream payload = new MemoryStream(compressed ? decompress(data) : data);
            handlePacket(type, new SerializationReader(payload), payload);
        }
        while (s is NetworkStream ns ? ns.DataAvailable : s.Position < s.Length);
    }

    private static void run()
    {
        while (true)
        {
            try
            {
                update();
            }
            catch (Exception e)
            {
                HandleException(e, "bancho");
                FailConnection("Connection to bancho lost.");
            }

            Thread.Sleep(10);
        }
    }

    private static void update()
    {
        int now = Environment.TickCount;
        int elapsed = now - lastTick;
        lastTick = now;

        if (disconnectQueued)
        {
            disconnectQueued = false;
            Disconnect(reconnectQueued);
        }

        IBanchoConnector current = connector;
        if (current == null)
        {
            if (DisableBancho || ConfigManager.sUsername.Length == 0 || ConfigManager.sPassword.Length == 0)
                return;
            if ((PingTimeout -= elapsed) > 0)
                return;

            PingTimeout = RETRY_DELAY;
            connector = ConfigManager.sBanchoHost.Length > 0 ? new LegacyTcpBanchoConnector() : new WebSocketBanchoConnector();
            connector.Initialize();
            connector.Connect();
            return;
        }

        current.Poll();

        if (!Connected)
            return;

        MemoryStream outgoing = new MemoryStream();
        SerializationWriter sw = new SerializationWriter(outgoing);
        lock (requests)
        {
            while (requests.Count > 0)
            {
                KeyValuePair<RequestType, bSerializable> request = requests.Dequeue();
                writePacket(sw, request.Key, request.Value);
            }
        }

        if (outgoing.Length > 0)
            current.Send(outgoing.ToArray());
    }

    private static void writePacket(SerializationWriter sw, RequestType type, bSerializable obj)
    {
        MemoryStream payload = new MemoryStream();
        obj?.WriteToStream(new SerializationWriter(payload));
        byte[] data = payload.ToArray();

        bool compress = OsuCommon.UseCompression && data.Length > COMPRESSION_THRESHOLD;
        if (compress)
        {
            MemoryStream compressed = new MemoryStream();
            using (GZipStream gzip = new GZipStream(compressed, CompressionMode.Compress))
                gzip.Write(data, 0, data.Length);
            data = compressed.ToArray();
        }

        sw.Write((ushort)type);
        sw.Write(compress);
        sw.Write(data.Length);
        sw.Write(data);
    }

    private static byte[] decompress(byte[] data)
    {
        MemoryStream result = new MemoryStream();
        using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            gzip.CopyTo(result);
        return result.ToArray();
    }

    private static void handlePacket(RequestType type, SerializationReader sr, Stream payload)
    {
        switch (type)
        {
            case RequestType.Bancho_LoginReply:
                int userId = new bInt(sr).number;
                bool success = userId > 0;
                if (success)
                {
                    GameBase.User.Id = userId;
                    Connected = GameBase.HasLogin = true;
                    UpdateStatus();
                }
                else
                {
                    DisableBancho = true;
                    QueueDisconnect();
                }

                GameBase.Scheduler.Add(() => LoginResult?.Invoke(success, EventArgs.Empty));
                break;
            case RequestType.Bancho_LoginPermissions:
                Permission = (Permissions)new bInt(sr).number;
                PermissionsReceivedOnce = true;
                break;
            case RequestType.Bancho_UserPresence:
                bUserPresence presence = new bUserPresence(sr);
                getOrAddUser(presence.userId).ReceivePresence(presence);
                break;
            case RequestType.Bancho_HandleOsuUpdate:
                bUserStats stats = new bUserStats(sr);
                getOrAddUser(stats.userId).ReceiveUserStats(stats);
                break;
            case RequestType.Bancho_HandleUserQuit:
                User quitting = UsersManager.GetUserById(new bInt(sr).number, false);
                if (quitting != null)
                    UsersManager.RemoveUser(quitting);
                break;
            case RequestType.Bancho_SendMessage:
                ChatEngine.HandleMessage(new bMessage(sr));
                break;
            case RequestType.Bancho_ChannelAvailable:
            case RequestType.Bancho_ChannelJoinSuccess:
                ChatEngine.AddChannel(new Channel(new bString(sr).text));
                break;
            case RequestType.Bancho_SpectatorJoined:
                StreamingManager.HandleSpectatorJoined(new bInt(sr).number);
                break;
            case RequestType.Bancho_SpectatorLeft:
                StreamingManager.HandleSpectatorLeft(new bInt(sr).number);
                break;
            case RequestType.Bancho_SpectateFrames:
                StreamingManager.HandleFrame(new bScoreFrame(sr));
                break;
            case RequestType.Bancho_MatchNew:
            case RequestType.Bancho_MatchUpdate:
                Lobby.IncomingMatch(new ClientSideMatch(payload));
                break;
            case RequestType.Bancho_MatchDisband:
                Lobby.DisbandedMatch(new bInt(sr).number);
                break;
            case RequestType.Bancho_MatchJoinSuccess:
                MatchSetup.Match = new ClientSideMatch(payload);
                Lobby.OnJoinSuccess();
                break;
            case RequestType.Bancho_MatchJoinFail:
                Lobby.OnJoinFail();
                break;
        }
    }

    /// <summary>
    /// The user with this id, added to the user list when new; the local player is GameBase.User.
    /// </summary>
    private static User getOrAddUser(int id)
    {
        User user = UsersManager.GetUserById(id, false);
        if (user != null)
            return user;

        user = id == GameBase.User.Id ? GameBase.User : new User { Id = id };
        UsersManager.AddUser(user);
        return user;
    }
}
