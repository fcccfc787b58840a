/*
 * Runs the game's multiplayer session over one binary WebSocket: outgoing packets are serialized
 * with MessagePack and incoming frames are decoded back into IPacket instances. Initialize must
 * run before Connect. It builds the client, hooks the reconnection and message handlers, and
 * starts a background ping loop tied to that client instance. Each received packet is logged and
 * queued on the game scheduler, so onPacket runs on the scheduler's thread and updates lobby,
 * match, chat, cursor and sharing state. The other methods wrap game state into request packets,
 * and their send is skipped while no client exists.
 */
using System;
using System.Buffers;
using System.IO;
using System.Net.WebSockets;
using System.Reactive.Linq;
using System.Threading;
using MessagePack;
using osu.Audio;
using osu.Configuration;
using osu.Constants;
using osu.Localisation;
using osu.Integrations;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.GameModes;
using osu.GameModes.Menus;
using osu.GameModes.Online;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.Helpers;
using Zallevan.Engine.Logging;
using Zallevan.Multiplayer.Common;
using Zallevan.Multiplayer.Common.Data;
using Zallevan.Multiplayer.Common.Packets.Chat;
using Zallevan.Multiplayer.Common.Packets.Cursor;
using Zallevan.Multiplayer.Common.Packets.Handshake;
using Zallevan.Multiplayer.Common.Packets.Lobby;
using Zallevan.Multiplayer.Common.Packets.Multiplayer;
using Zallevan.Multiplayer.Common.Packets.Presence;
using Zallevan.Multiplayer.Common.Packets.Share;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using osu.Input;
using osu.Online.Drawable;
using osu.Online.Social;
using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Helpers;
using Websocket.Client;
using Logger = Zallevan.Engine.Logging.Logger;
using LoggingTarget = Zallevan.Engine.Logging.LoggingTarget;
using NotificationType = osu.Graphics.Notifications.NotificationManager.NotificationType;

namespace osu.Online;

public static class ZallevanMultiplayerClient
{
    /// <summary>
    /// Uses the account id when it is 1 or more, otherwise the random fallback from Initialize;
    /// before Initialize has run this gives -1.
    /// </summary>
    public static int UserId => GameBase.User.Id >= 1 ? GameBase.User.Id : randomId;
    /// <summary>
    /// True only while the underlying socket reports Open; a null client or null native socket
    /// gives false.
    /// </summary>
    public static bool IsConnected => client?.NativeClient?.State == WebSocketState.Open;
    /// <summary>
    /// Initialize redraws this each time from RNG.Next((1 &lt;&lt; 30) - 1, int.MaxValue).
    /// </summary>
    private static int randomId = -1;
    private static WebsocketClient? client;
    /// <summary>
    /// Set when ServerHello arrives and cleared on every non-initial reconnection, so it tracks
    /// whether the handshake has happened on the current connection.
    /// </summary>
    public static bool InitializationComplete { get; private set; }
    public const string DEFAULT_WS_URL = "wss://zallevan.example/zallevan_mp";

    /// <summary>
    /// Seconds the loop started in Initialize sleeps between ClientPing packets.
    /// </summary>
    private const int ws_ping_interval_seconds = 10;

    /// <summary>
    /// The parameter is typed IPacket, so generic inference serializes through the IPacket
    /// contract, the same type the receive handler deserializes.
    /// </summary>
    private static void sendPacket(IPacket packet)
    {
        client?.Send(MessagePackSerializer.Serialize(packet));
        // Only Position-type shared-position packets are left out of the debug log; Miss-type ones
        // are still logged.
        if (packet is not ClientSharedPosition { Type: SharedPositionType.Position })
        {
            Logger.Log("Sent " + packet.GetType().Name + " packet to server", LoggingTarget.Network, LogLevel.Debug);
        }
    }

    /// <summary>
    /// Called from a scheduler callback queued by the receive handler, and dispatches on the
    /// runtime packet type; a type with no case here is ignored.
    /// </summary>
    private static void onPacket(IPacket packet)
    {
        switch (packet)
        {
            case ServerHello hello:
                // The handshake is marked complete before the reply, and the reply ClientHello
                // carries the build name, configured username, UserId and avatar.
                InitializationComplete = true;
                NotificationManager.ShowMessage($"Connected to {hello.ServerName} b{hello.Revision}", Color.LightBlue);
                sendPacket(new ClientHello
                {
                    ClientName = General.BUILD_NAME,
                    Username = ConfigManager.sUsername.Value,
                    UserId = UserId,
                    AvatarUrl = GameBase.User.AvatarUrl
                });
                // The welcome lines are added to channels[0], so a channel must already exist at
                // index 0 when the hello arrives.
                ChatEngine.channels[0].messageBuffer.Add(new Message(
                    string.Format(LocalisationManager.GetString(OsuString.ChatEngine_WelcomeTo),
                        ConfigManager.sUsername), string.Empty,
                    Color.White));
                ChatEngine.channels[0].messageBuffer.Add(new Message(
                    LocalisationManager.GetString(OsuString.ChatEngine_WelcomeLine2), string.Empty, Color.LightGray));
                ChatEngine.channels[0].messageBuffer.Add(new Message(
                    LocalisationManager.GetString(OsuString.ChatEngine_WelcomeLine3), string.Empty,
                    Color.LightGray));
                Menu.ChangeOnlineImage(hello.TitleImage, hello.TitleLinkUrl);
                break;
            case ServerMatchJoinSuccess joinSuccess:
                // MatchSetup.Match is replaced before the lobby is notified, so
                // Lobby.OnJoinSuccess already sees the joined match.
                MatchSetup.Match = new ClientSideMatch(joinSuccess.Match);
                Lobby.OnJoinSuccess();
                break;
            case ServerMatchJoinFail:
                GameBase.Scheduler.Add(Lobby.OnJoinFail, false);
                break;
            case ServerNewMatch newMatch:
                Lobby.IncomingMatch(new ClientSideMatch(newMatch.Match));
                break;
            case ServerNewPlayer newPlayer:
                // Announced players get stats that are all zero, an Idle status and their client
                // name as status text, so they appear in the user list without any rank or score.
                User user = new(newPlayer.Player.UserId, newPlayer.Player.Username)
                {
                    Connected = true,
                    AvatarUrl = newPlayer.Player.AvatarUrl,
                    ClientName = newPlayer.Player.ClientName
                };
                user.ReceiveUserStats(new bUserStats()
                {
                    userId = newPlayer.Player.UserId,
                    rank = 0,
                    accuracy = 0,
                    level = 0,
                    performance = 0,
                    rankedScore = 0,
                    totalScore = 0,
                    playcount = 0,
                    status = new bStatusUpdate()
                    {
                        status = bStatus.Idle,
                        beatmapChecksum = "",
                        beatmapId = 0,
                        currentMods = Mods.None,
                        playMode = PlayModes.Osu,
                        statusText = newPlayer.Player.ClientName
                    }
                });
                UsersManager.AddUser(user);
                break;
            case ServerUpdateMatch updateMatch:
                Lobby.IncomingMatch(new ClientSideMatch(updateMatch.Match));
                // When this client is the host and is not playing, each match update also sends
                // the current audio time, which non-host clients seek to in the ServerSyncAudio
                // case.
                if (updateMatch.Match.HostId == UserId && !Player.Playing)
                    SendAudioPosition();
                break;
            case ServerRemovePlayer removePlayer:
                // The departing user is removed from both the user list and the multi-cursor
                // display.
                UsersManager.RemoveUser(UsersManager.GetUserById(removePlayer.UserId, false));
                MultiCursorsManager.RemoveUser(removePlayer.UserId);
                break;
            case ServerStartMatch startMatch:
                // Starts the locally held MatchSetup.Match; nothing from the packet itself is
                // read.
                MatchSetup.MatchStart(MatchSetup.Match);
                break;
            case ServerAllPlayersMatchStatus matchStatus:
                if (matchStatus.AllPlayersLoaded)
                {
                    PlayerVs.AllPlayersLoaded = true;
                    // Once everyone has loaded, the audio position is sent 500 ms later.
                    GameBase.Scheduler.AddDelayed(SendAudioPosition, 500, false);
                }

                if (matchStatus.AllPlayersCompleted)
                    PlayerVs.AllPlayersCompleted = true;
                break;
            case ServerScoreFrame scoreFrame:
                // Reverses the field copy done in SendScoreFrame, and sets id to the sender's slot
                // from findPlayerFromId, cast to byte.
                PlayerVs.MatchScoreUpdate(new bScoreFrame
                {
                    count300 = scoreFrame.ScoreFrame.Count300,
                    count100 = scoreFrame.ScoreFrame.Count100,
                    count50 = scoreFrame.ScoreFrame.Count50,
                    countGeki = scoreFrame.ScoreFrame.CountGeki,
                    countKatu = scoreFrame.ScoreFrame.CountKatu,
                    countMiss = scoreFrame.ScoreFrame.CountMiss,
                    totalScore = scoreFrame.ScoreFrame.TotalScore,
                    currentCombo = scoreFrame.ScoreFrame.CurrentCombo,
                    maxCombo = scoreFrame.ScoreFrame.MaxCombo,
                    currentHp = scoreFrame.ScoreFrame.CurrentHp,
                    pass = scoreFrame.ScoreFrame.Pass,
                    perfect = scoreFrame.ScoreFrame.Perfect,
                    time = scoreFrame.ScoreFrame.Time,
                    tagByte = scoreFrame.ScoreFrame.TagByte,
                    usingScoreV2 = scoreFrame.ScoreFrame.UsingScoreV2,
                    comboPortion = scoreFrame.ScoreFrame.ComboPortion,
                    bonusPortion = scoreFrame.ScoreFrame.BonusPortion,
                    id = (byte)PlayerVs.Match.findPlayerFromId(scoreFrame.UserId)
                });
                break;
            case ServerPlayerFail playerFail:
                PlayerVs.MatchPlayerFailed(PlayerVs.Match.findPlayerFromId(playerFail.UserId));
                break;
            case ServerPlayerSkip playerSkip:
                PlayerVs.MatchPlayerSkipped(PlayerVs.Match.findPlayerFromId(playerSkip.UserId));
                break;
            case ServerSharedPosition sharedPosition:
                switch (sharedPosition.Type)
                {
                    case SharedPositionType.Position:
                        MultiCursorsManager.AddOrUpdateCursor(sharedPosition);
                        break;
                    case SharedPositionType.Miss:
                        MultiCursorsManager.AddMiss(sharedPosition);
                        break;
                    default:
                        // Any type other than Position or Miss throws, and the exception is raised
                        // inside the scheduled callback.
                        throw new ArgumentOutOfRangeException();
                }

                break;
            case ServerSkipMatch:
                Player.DoSkip();
                // As after all players load, the audio position is sent 500 ms after the skip.
                GameBase.Scheduler.AddDelayed(SendAudioPosition, 500, false);
                break;
            case ServerRemoveMatch removeMatch:
                Lobby.DisbandedMatch(removeMatch.MatchId);
                break;
            case ServerYourGoddamnFood goddamnFood:
                (GameBase.RunningGameMode as MatchSetup)?.RingBell(goddamnFood.Flip, goddamnFood.RingCount);
                // When the sender is known, clicking the notification rings that sender back
                // through RingBell.
                if (goddamnFood.SenderId != null)
                    NotificationManager.ShowMessage(
                        UsersManager.GetUserById((int)goddamnFood.SenderId).Name + " is ringing your bell!",
                        Color.Yellow, 5000, () => RingBell(goddamnFood.SenderId));
                AudioEngine.PlaySample("bell-ring");
                GameBase.BP?.VibratePulse(0.75, 150, BPPriority.Normal);
                break;
            case ServerCursorTexture cursorTexture:
                Logger.Log("Got cursor texture for " + UsersManager.GetUserById(cursorTexture.UserId).Name,
                    LoggingTarget.Network, LogLevel.Verbose);
                // The texture arrives without a position, so an update with both coordinates at
                // short.MinValue is scheduled 100 ms later to create or refresh the cursor with
                // this texture.
                GameBase.Scheduler.AddDelayed(() => MultiCursorsManager.AddOrUpdateCursor(new ServerSharedPosition()
                {
                    UserId = cursorTexture.UserId,
                    X = short.MinValue,
                    Y = short.MinValue
                }, cursorTexture), 100, false);
                break;
            case ServerSyncAudio sync:
                // The host is the source of sync times, so it ignores them.
                if (MatchSetup.Match.hostId == UserId)
                    break;
                // Seeks to the host's time minus the user's offset, then shows how far the audio
                // moved. Example: at 10000 ms with host time 12000 and offset 20, it seeks to
                // 11980 and, if the seek lands exactly, shows "Seeking -1980ms."
                int cur = AudioEngine.Time;
                AudioEngine.seekTo(sync.Time - ConfigManager.sOffset);
                NotificationManager.ShowMessageMassive($"Seeking {cur - AudioEngine.Time}ms.", 1000);
                break;
            case ServerShareCurrentSkinRequest skinRequest:
                // Packages the current skin by its raw name and full path for the requesting user.
                GameBase.PackageAndShare(SkinManager.Current.RawName, SkinManager.Current.FullPath,
                    skinRequest.UserId,
                    PackageType.Skin);
                break;
            case ServerShareBeatmapRequest beatmapRequest:
                // Looks the map up by checksum or id; if neither matches, a ClientShareFail goes
                // back to that user instead of a package.
                var beatmap = BeatmapManager.GetBeatmapByChecksumOrId(beatmapRequest.BeatmapHash,
                    beatmapRequest.BeatmapId);
                if (beatmap == null)
                {
                    sendPacket(new ClientShareFail
                    {
                        UserId = beatmapRequest.UserId
                    });
                    break;
                }

                GameBase.PackageAndShare(beatmap.ContainingFolder, beatmap.ContainingFolderAbsolute,
                    beatmapRequest.UserId,
                    PackageType.Beatmap);
                break;
            case ServerSharePackage package:
                // The large message is cleared first. The import itself runs on a background
                // thread so the scheduler thread is not held.
                NotificationManager.ClearMessageMassive();
                NotificationManager.ShowMessage($"Importing shared {package.PackageType.ToString().ToLower()} '{package.Name}'...");
                GameBase.RunBackgroundThread(() => GameBase.ReceiveSharedPackage(package));
                break;
            case ServerShareFail:
                NotificationManager.ShowMessageMassive("Failed to download package.", 5000);
                break;
            case Zallevan.Multiplayer.Common.Packets.Multiplayer.AbortMatch:
                // The abort is ignored unless the game is in Play mode, the lobby status is Play
                // and a PlayerVs instance exists.
                if (GameBase.Mode != OsuModes.Play || Lobby.Status != LobbyStatus.Play || PlayerVs.Instance == null)
                    break;
                PlayerVs.Instance.GotoRanking(true);
                break;
            case ServerChannelListing channelListing:
                // Adds each listed channel to ChatEngine with its icon, name, description and user
                // count.
                foreach (var channel in channelListing.Channels)
                {
                    ChatEngine.AddChannel(new Social.Channel(channel.Icon, channel.Name, channel.Description,
                        channel.UserCount));
                }

                break;
            case ServerChannelMessage channelMessage:
                // Messages whose sender id is not in the user list are dropped.
                var sender = UsersManager.GetUserById(channelMessage.SenderId);
                if (sender != null)
                    ChatEngine.HandleMessage(channelMessage, sender);
                break;
        }
    }

    /// <summary>
    /// Calling this again disposes the previous client, and that client's ping loop then ends
    /// because it compares against the client field.
    /// </summary>
    public static void Initialize()
    {
        randomId = RNG.Next((1 << 30) - 1, int.MaxValue);

        client?.Dispose();
        Uri url = new(ConfigManager.gServerUrl);
        // Reconnects 5 seconds after a lost connection or an error, and also reconnects when no
        // message has arrived for 5 minutes.
        client = new WebsocketClient(url)
        {
            LostReconnectTimeout = TimeSpan.FromSeconds(5),
            ErrorReconnectTimeout = TimeSpan.FromSeconds(5),
            ReconnectTimeout = TimeSpan.FromMinutes(5),
        };

        // The first connection is skipped. Every later reconnection resets the user list and
        // clears InitializationComplete until the next ServerHello.
        client.ReconnectionHappened.Subscribe(r =>
        {
            if (r.Type == ReconnectionType.Initial)
                return;
            UsersManager.ResetUsers();
            InitializationComplete = false;
            NotificationManager.ShowMessage($"Multiplayer server reconnection: {r.Type}", Color.Red);
        });

        // Only binary frames are decoded, and text frames are dropped; a frame that fails to
        // deserialize throws inside this subscriber.
        client.MessageReceived.Where(m => m.MessageType == WebSocketMessageType.Binary).Subscribe(m =>
        {
            IPacket packet = MessagePackSerializer.Deserialize<IPacket>(m.Binary);
            if (packet is not ServerSharedPosition)
            {
                Logger.Log("Got " + packet.GetType().Name + " packet from server", LoggingTarget.Network, LogLevel.Debug);
            }

            // Moves handling off the socket's receive thread onto the game scheduler.
            GameBase.Scheduler.Add(() => onPacket(packet), false);
        });

        // The loop keeps pinging only while the client field still holds this instance, so a later
        // Initialize or a null field ends it.
        WebsocketClient pingClient = client;
        GameBase.RunBackgroundThread(() =>
        {
            while (client != null && client == pingClient)
            {
                sendPacket(new ClientPing());
                Thread.Sleep(ws_ping_interval_seconds * 1000);
            }
        });
        // When the server URL uses port 2, a warning is shown one second later.
        if (url.Port == 2)
            GameBase.Scheduler.AddDelayed(() =>
                NotificationManager.ShowMessageMassive("Port TWO", 5000, NotificationType.Warning), 1000, false);
    }

    /// <summary>
    /// Blocks until the socket's start task finishes, and throws if Initialize has not run.
    /// </summary>
    public static void Connect()
    {
        if (client == null)
            throw new InvalidOperationException("Cannot connect while client is uninitialized");
        client.Start().Wait();
    }

    internal static void RequestMatchList()
    {
        sendPacket(new ClientRequestMatchList());
    }

    internal static void CreateMatch(ClientSideMatch match)
    {
        sendPacket(new ClientCreateMatch
        {
            Match = new Match
            {
                ScoringType = match.matchScoringType,
                TeamType = match.matchTeamType,
                PlayMode = match.playMode,
                GameName = match.gameName,
                BeatmapName = match.beatmapName,
                BeatmapChecksum = match.beatmapChecksum,
                BeatmapId = match.beatmapId,
                ActiveMods = match.activeMods,
                HostId = match.hostId,
                SpecialMode = match.specialModes,
                Seed = match.Seed,
            }
        });
    }

    /// <summary>
    /// The caller fills a fresh packet through the callback before it is sent; UpdateGameplayState
    /// follows the same pattern.
    /// </summary>
    internal static void UpdateMatch(Action<ClientUpdateMatch> updateMatch)
    {
        ClientUpdateMatch packet = new();
        updateMatch(packet);
        sendPacket(packet);
    }

    internal static void UpdateGameplayState(Action<ClientMatchGameplayState> updateGameplayState)
    {
        ClientMatchGameplayState packet = new();
        updateGameplayState(packet);
        sendPacket(packet);
    }

    internal static void RequestJoinMatch(int matchId, string password)
    {
        sendPacket(new ClientJoinMatch
        {
            MatchId = matchId,
            Password = password
        });
    }

    internal static void LeaveMatch()
    {
        sendPacket(new ClientLeaveMatch());
    }

    internal static void SetReady(bool isReady)
    {
        sendPacket(new ClientMatchReadyness
        {
            IsReady = isReady
        });
    }

    internal static void StartMatch()
    {
        sendPacket(new ClientStartMatch());
    }

    public static void SendScoreFrame(bScoreFrame scoreFrame)
    {
        // The packet carries no user id; incoming frames name their player through
        // ServerScoreFrame.UserId instead.
        sendPacket(new ClientScoreFrame
        {
            ScoreFrame = new ScoreFrame
            {
                Count300 = scoreFrame.count300,
                Count100 = scoreFrame.count100,
                Count50 = scoreFrame.count50,
                CountGeki = scoreFrame.countGeki,
                CountKatu = scoreFrame.countKatu,
                CountMiss = scoreFrame.countMiss,
                TotalScore = scoreFrame.totalScore,
                CurrentCombo = scoreFrame.currentCombo,
                MaxCombo = scoreFrame.maxCombo,
                CurrentHp = scoreFrame.currentHp,
                Pass = scoreFrame.pass,
                Perfect = scoreFrame.perfect,
                Time = scoreFrame.time,
                TagByte = scoreFrame.tagByte,
                UsingScoreV2 = scoreFrame.usingScoreV2,
                ComboPortion = scoreFrame.comboPortion,
                BonusPortion = scoreFrame.bonusPortion
            }
        });
    }

    internal static void SendSharedPosition(ClientSharedPosition position)
    {
        sendPacket(position);
    }

    internal static void SendCursorTexture()
    {
        // With the default skin an empty ClientCursorTexture is sent. Otherwise the cursor and
        // cursormiddle images are sent, each with a DPI scale of 2 when loaded as high resolution
        // and 1 otherwise.
        if (SkinManager.IsDefault)
        {
            sendPacket(new ClientCursorTexture());
            return;
        }

        byte[] cursorBytes = TextureManager.LoadBytesFromSkin("cursor", out bool cursorHighRes);
        byte[] cursorMiddleBytes = TextureManager.LoadBytesFromSkin("cursormiddle", out bool cursorMiddleHighRes);
        sendPacket(new ClientCursorTexture
        {
            Cursor1 = cursorBytes,
            Cursor2 = cursorMiddleBytes,
            Cursor1DpiScale = cursorHighRes ? 2 : 1,
            Cursor2DpiScale = cursorMiddleHighRes ? 2 : 1
        });
    }

    /// <summary>
    /// The id is passed through as given, including null.
    /// </summary>
    public static void RingBell(int? userId = null)
    {
        sendPacket(new ClientOhWaiterWhereIsMyGoddamnFood
        {
            UserId = userId
        });
    }

    /// <summary>
    /// Sends AudioEngine.Time as it is at the moment of the call.
    /// </summary>
    public static void SendAudioPosition()
    {
        NotificationManager.ShowMessageMassive("Sending audio sync...", 1000);
        sendPacket(new ClientAudioPosition
        {
            Time = AudioEngine.Time
        });
    }

    public static void RequestCurrentSkin(int userId)
    {
        NotificationManager.ShowMessageMassive("Requesting " + UsersManager.GetUserById(userId).Name + "'s skin...",
            5000);
        sendPacket(new ClientShareCurrentSkinRequest
        {
            UserId = userId
        });
    }

    public static void RequestBeatmap(int userId, int? beatmapId, string beatmapChecksum)
    {
        NotificationManager.ShowMessageMassive("Requesting beatmap from " + UsersManager.GetUserById(userId).Name + "...",
            5000);
        sendPacket(new ClientShareBeatmapRequest
        {
            UserId = userId,
            BeatmapId = beatmapId,
            BeatmapHash = beatmapChecksum
        });
    }

    /// <summary>
    /// ToArray copies the whole stream into one packet, whatever the stream's current position.
    /// </summary>
    internal static void UploadPackage(int userId, PackageType type, MemoryStream stream, string name)
    {
        sendPacket(new ClientSharePackageUpload
        {
            UserId = userId,
            PackageType = type,
            PackageData = stream.ToArray(),
            Name = name
        });
    }

    internal static void AbortMatch()
    {
        sendPacket(new Zallevan.Multiplayer.Common.Packets.Multiplayer.AbortMatch());
    }

    /// <summary>
    /// The target is sent as the channel name, and action sets IsAction.
    /// </summary>
    internal static void SendMessage(string target, string message, bool action = false)
    {
        sendPacket(new ClientSendMessage
        {
            Message = new ChannelMessage
            {
                Content = message,
                ChannelName = target,
                IsAction = action
            }
        });
    }
}
