/*
 * Keeps a UDP session with a GeckoNet server on a dedicated thread and queues each decoded packet
 * onto GameBase.Scheduler for handling. The constructor resolves the host to an IPv4 address and
 * starts Run. Run connects, then loops: it pumps the transfer manager and the outgoing queue,
 * checks the ping timeout and connect retries, and reads datagrams that may hold several
 * MessagePack packets back to back. A session counts as connected only once ServerHello supplies
 * the session id, which then heads every outgoing packet. Connection flags, ping times and attempt
 * counters are shared between the network thread and the scheduled handlers.
 */
using osu.Constants;
using osu.GameModes.Online;
using osu.Graphics;
using osu.Overlays;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GeckoEngine;
using GeckoNet.Common;
using GeckoNet.Common.Data.Ai;
using GeckoNet.Common.Data.User;
using GeckoNet.Common.Packets.Ai;
using GeckoNet.Common.Packets.Bell;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Handshake;
using GeckoNet.Common.Packets.Match;
using GeckoNet.Common.Packets.Ping;
using GeckoNet.Common.Packets.Presence;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Transfer;
using MessagePack;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Configuration;
using osu.Extensions;
using osu.Graphics.Notifications;
using Socket = System.Net.Sockets.Socket;

namespace osu.Online.GeckoNet
{
    public class GeckoNetClient : GeckoNetSender, IDisposable
    {
        /// <summary>
        /// Starts at 0 and is set from ServerHello; WritePacketHeader puts it in front of every
        /// packet sent through the base sender.
        /// </summary>
        private volatile int _sessionId;
        /// <summary>
        /// Cleared by Dispose, which ends the Run loop and makes Send(IPacket) drop everything.
        /// </summary>
        private volatile bool _running;

        /// <summary>
        /// Replaced with a fresh socket on every Connect, so this first instance only lives until
        /// the first connect.
        /// </summary>
        private Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        private readonly string _host;
        private readonly IPAddress _address;
        private readonly List<GeckoNetUser> _users = [];
        /// <summary>
        /// True only from ServerHello until the next Connect; it decides whether Run checks the
        /// ping timeout or the 5-second retry.
        /// </summary>
        private volatile bool _connected;

        private DateTimeOffset _lastPingTime = DateTimeOffset.UtcNow;
        private DateTimeOffset _lastConnectTime = DateTimeOffset.UtcNow;
        /// <summary>
        /// Status-bar entry created by Connect and disposed by ShowConnectionResult; null means
        /// nothing is currently shown.
        /// </summary>
        private Status _status;

        public readonly TransferManager TransferManager;

        public EventHandler Connected;
        public EventHandler Disconnected;

        public IReadOnlyList<GeckoNetUser> Users => _users;

        /// <summary>
        /// The consecutive counter resets on each ServerHello but the total never does, so a client
        /// that keeps reconnecting gives up after 100 tries across all sessions.
        /// </summary>
        const int max_total_connect_attempts = 100;
        const int max_connect_attempts = 10;
        private int _totalConnectAttempts;
        private int _connectAttempts;

        public GeckoNetClient(string host)
        {
            _host = host;
            // Only an IPv4 address fits, because every socket here is created with
            // AddressFamily.InterNetwork.
            IPAddress address = Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            _address = address ?? throw new Exception($"The host {host} could not be resolved to an IP address.");

            TransferManager = new TransferManager(this)
            {
                UserId = GameBase.User.Id,
            };

            TransferManager.CompletedTransfer += CompletedTransfer; 

            new Thread(Run)
            {
                Name = "GeckoNet",
            }.Start();
        }

        public override void WritePacketHeader(BinaryWriter writer)
        {
            // The header is the 4-byte session id, 0 until the server's hello arrives.
            writer.Write(_sessionId);
        }

        public override void Send(byte[] buffer)
        {
            // The socket is connected to the server endpoint, so a plain Send needs no address.
            _socket.Send(buffer);
        }

        public override void Send(IPacket packet)
        {
            // until the server's hello has given the session, the bare hello of Connect goes out alone
            if (!_running || !_connected && packet is not ClientHello) return;
            base.Send(packet);
        }

        /// <summary>
        /// Opens a fresh session: checks the retry limits, replaces the socket and sends the
        /// opening datagram, then waits for ServerHello in HandlePacket.
        /// </summary>
        private void Connect(bool reconnection = false)
        {
            if (_connected)
            {
                // Raises Disconnected and clears the user list before the old session is dropped.
                Disconnect();
            }

            // Limits are checked before the counters go up, so with 10 failed tries in a row the
            // 11th call shows the failure and disposes the client, which also stops Run.
            if (_connectAttempts >= max_connect_attempts)
            {
                ShowConnectionResult($"Couldn't connect after {max_connect_attempts} retries");
                Dispose();
                return;
            }
            if (_totalConnectAttempts >= max_total_connect_attempts)
            {
                ShowConnectionResult($"Couldn't connect after {max_total_connect_attempts} total retries");
                Dispose();
                return;
            }

            _connectAttempts++;
            _totalConnectAttempts++;
            _connected = false;
            _lastConnectTime = DateTimeOffset.UtcNow;

            string attemptsText = $"try {_connectAttempts}/{max_connect_attempts}";
            string statusText = reconnection ? $"Reconnecting to GeckoNet... {attemptsText}" : "Connecting to GeckoNet...";
            // Created only once per connect cycle and reused while retrying, so only its text
            // changes from one try to the next.
            _status ??= new Status(GameBase.Status, statusText);
            _status.Text = statusText;
            
            _socket.Dispose();
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            
            // Binding to port 0 takes a new ephemeral local port for every attempt.
            _socket.Bind(new IPEndPoint(IPAddress.Any, 0));
            _socket.Connect(new IPEndPoint(_address, ConfigManager.sGeckoNetPort));
            // The opening datagram is a bare 4-byte zero, the size of the session header, with no
            // packet body.
            _socket.Send(BitConverter.GetBytes(0));
            // Resetting both times gives the server 5 seconds to answer before Run retries.
            _lastPingTime = DateTimeOffset.UtcNow;
            _lastConnectTime = DateTimeOffset.UtcNow;
        }

        private void Disconnect()
        {
            Disconnected?.Invoke(this, EventArgs.Empty);
            _users.Clear();
        }

        private void Run()
        {
            // 2048 * 30 = 61440 bytes, the most one Receive call can take in.
            const int buffer_size = 2048 * 30;
            _running = true;

            // If the first connect throws, _connected stays false and the 5-second retry in the
            // loop tries again.
            try { Connect(); }
            catch (SocketException) { }
            
            byte[] buffer = new byte[buffer_size];
            while (_running)
            {
                try
                {
                    TransferManager.Update();
                    SendPackets();

                    DateTimeOffset now = DateTimeOffset.UtcNow;
                    // If the system clock steps backwards, the stored times are pulled back to now
                    // so the elapsed times stay non-negative and the timeouts still wait their
                    // full interval.
                    if (now - _lastPingTime < TimeSpan.Zero) _lastPingTime = now;
                    if (now - _lastConnectTime < TimeSpan.Zero) _lastConnectTime = now;

                    // 45 seconds without a ServerPing counts as a lost session and opens a new
                    // one.
                    if(_connected && now - _lastPingTime > TimeSpan.FromSeconds(45)) // Time out
                    {
                        ShowConnectionResult("GeckoNet timed out");
                        Connect(true);
                        continue;
                    }

                    // Retries every 5 seconds while unconnected, so 10 failed tries take roughly
                    // 50 seconds before Connect gives up.
                    if(!_connected && now - _lastConnectTime > TimeSpan.FromSeconds(5)) // Retry connection
                    {
                        Connect(true);
                        continue;
                    }

                    // wait for message to arrive
                    // 1ms timeout
                    if (!_socket.Poll(1000, SelectMode.SelectRead)) continue;

                    // check if previous poll is signaled because of socket close command.
                    if (!_running) break;

                    // One Receive returns one datagram; size marks where its data ends in the
                    // reused buffer.
                    int size = _socket.Receive(buffer);

                    using var stream = new MemoryStream(buffer, false);
                    // A datagram may carry several packets; each Deserialize moves the stream on,
                    // and the loop stops at size rather than at the buffer's end.
                    while (size - stream.Position > 0)
                    {
                        IPacket packet = MessagePackSerializer.Deserialize<IPacket>(stream);
                        // Handlers run on the scheduler, not this thread; each iteration captures
                        // its own packet variable.
                        GameBase.Scheduler.Add(() => HandlePacket(packet), true);
                    }
                }
                catch(SocketException) { }
                catch (Exception ex)
                {
                    // Any other error is logged and the loop keeps running; socket errors are
                    // ignored the same way and left to the timeout and retry checks.
                    GameBase.Instance.Logger.LogError(GeckoCategory.Network, $"Error in GeckoNet loop: {ex}".AsSpan());
                }
            }
        }

        public override void BeforeSendPacket(IPacket packet)
        {
        }

        /// <summary>
        /// Runs on the scheduler and dispatches by packet type; anything not matched here goes to
        /// TransferManager.
        /// </summary>
        private void HandlePacket(IPacket packet)
        {
            switch (packet)
            {
                case ServerHello hello:
                {
                    ProtocolVersion = hello.ProtocolVersion;
                    ShowConnectionResult($"Connected to {hello.ServerName} b{hello.ProtocolVersion}", false);
                    // Set before _connected so packets sent from here on carry the new session id.
                    _sessionId = hello.SessionId;
                    _connected = true;
                    // Only the consecutive counter resets; the total keeps counting across
                    // sessions.
                    _connectAttempts = 0;
                    _lastPingTime = DateTimeOffset.UtcNow;

                    // ClientHello answers the server's hello with this build's protocol version,
                    // name, host and user id.
                    Send(new ClientHello
                    {
                        ProtocolVersion = GeckoNetConstants.PROTOCOL_VERSION,
                        ClientName = General.ZALLEVAN_BUILD_NAME,
                        ServerDomain = _host,
                        UserId = GameBase.User.Id
                    });

                    Connected?.Invoke(this, EventArgs.Empty);
                    break;
                }
                case ServerSessionInvalidated sessionInvalidated:
                {
                    // An invalidated session closes the status entry with the reason and starts a
                    // new attempt, which counts toward both limits.
                    ShowConnectionResult(sessionInvalidated.Reason ?? "Failed to connect for an unknown reason");
                    Connect(true);
                    break;
                }
                case ServerPing:
                {
                    // Each ping pushes back the 45-second timeout checked in Run.
                    _lastPingTime = DateTimeOffset.UtcNow;
                    Send(new ClientPong());
                    break;
                }
                case ServerSharedPosition sharedPosition:
                {
                    switch (sharedPosition.Type)
                    {
                        case SharedPositionType.Position:
                            MultiCursorsManager.UpdateCursor(sharedPosition);
                            break;
                        case SharedPositionType.Miss:
                            MultiCursorsManager.AddMiss(sharedPosition);
                            break;
                    }
                    
                    break;
                }
                case ServerJoinMatch joinMatch:
                {
                    MultiCursorsManager.AddUser(joinMatch.UserId);
                    break;
                }
                case ServerLeaveMatch leaveMatch:
                {
                    MultiCursorsManager.RemoveUser(leaveMatch.UserId);
                    break;
                }
                case ServerCursorMetadata updateCursorMetadata:
                {
                    MultiCursorsManager.HandleCursorMetadata(updateCursorMetadata.UserId, updateCursorMetadata.Metadata);
                    break;
                }
                case ServerUserStatusUpdate clientsUpdate:
                {
                    // Offline updates remove the user; online ones add the user or replace the
                    // stored client information.
                    if (!clientsUpdate.Online)
                    {
                        _users.RemoveAll(u => u.UserId == clientsUpdate.UserId);
                        break;
                    }
                    
                    GeckoNetUser user = _users.FirstOrDefault(u => u.UserId == clientsUpdate.UserId);
                    if (user == null)
                    {
                        _users.Add(new GeckoNetUser
                        {
                            UserId = clientsUpdate.UserId,
                            ClientInformation = clientsUpdate.ClientInformation
                        });
                    }
                    else
                    {
                        user.ClientInformation = clientsUpdate.ClientInformation;
                    }
                    break;
                }
                case ServerMessage message:
                {
                    if (message.Massive)
                        NotificationManager.ShowMessageMassive(message.Message, message.Time);
                    else
                        NotificationManager.ShowMessage(message.Message, new Color(message.R, message.G, message.B), message.Time);
                    break;
                }
                case ServerAiStatusUpdate statusUpdate:
                {
                    AiStatus = statusUpdate.Status;
                    AiStatusUpdated?.Invoke(this, EventArgs.Empty);
                    break;
                }
                case ServerAiConversationBegun conversationBegun:
                {
                    // A conversation that arrives when the AskPippi screen is not running is ended
                    // at once.
                    if (GameBase.RunningGameMode is AskPippi pippi)
                    {
                        pippi.StartConversation(conversationBegun.ConversationId);
                    }
                    else
                    {
                        Send(new ClientEndAiConversation
                        {
                            ConversationId = conversationBegun.ConversationId
                        });
                    }
                    break;
                }
                case ServerAiMessageToken token:
                {
                    if(GameBase.RunningGameMode is AskPippi pippi)
                    {
                        pippi.HandlePippiToken(token.Token);
                    }
                    break;
                }
                case ServerAiMessageComplete:
                {
                    if (GameBase.RunningGameMode is AskPippi pippi)
                    {
                        pippi.CompletePippiMessage();
                    }
                    break;
                }
                case ServerBellRung bellRung:
                {
                    // With the bell disabled, the ring, notification, sound and window flash are
                    // all skipped.
                    if (ConfigManager.sGeckoNetDisableBell)
                        break;

                    if (GameBase.RunningGameMode is MatchSetup setup)
                    {
                        setup.RingBell(bellRung.Flip, bellRung.RingCount);
                    }

                    // A null sender means the ring is not credited to anyone, so no name is shown.
                    if (bellRung.SenderId != null)
                    {
                        var sender = BanchoClient.GetUserById(bellRung.SenderId.Value);
                        NotificationManager.ShowMessage(sender.Name + " is ringing your bell!", Color.Yellow);
                    }

                    AudioEngine.PlaySample("bell-ring");
                    GameBase.FlashWindow();
                    break;
                }
                default:
                {
                    // TransferManager returns false for packets it does not own; those are only
                    // logged.
                    if (!TransferManager.HandlePacket(packet))
                        GameBase.Instance.Logger.LogWarning(GeckoCategory.Network, ("Unhandled GeckoNet packet " + packet.GetType().Name).AsSpan());
                    break;
                }
            }
        }

        /// <summary>
        /// Only CustomAsset transfers are acted on, by handing them to the cursor manager.
        /// </summary>
        private void CompletedTransfer(object sender, GeckoNetTransfer e)
        {
            switch (e.Metadata.Type)
            {
                case TransferType.CustomAsset:
                    MultiCursorsManager.HandleCursorAsset(e);
                    break;
            }
        }

        /// <summary>
        /// Shows the final text on the status entry, then removes it; failures also raise a red
        /// notification.
        /// </summary>
        private void ShowConnectionResult(string message, bool fail = true)
        {
            if (_status != null)
            {
                _status.Text = fail ? $"Failed to connect: {message}" : message;
            }
            _status?.Dispose();
            _status = null;

            if (fail)
            {
                NotificationManager.ShowMessage($"Disconnected from GeckoNet: {message}", Color.Red);
            }
        }

        /// <summary>
        /// ClientGoodbye is queued while _running is still true, since Send(IPacket) drops packets
        /// once it is false. SendPackets then flushes the queue before the socket is disposed, and
        /// Disconnect clears the user list.
        /// </summary>
        public void Dispose()
        {
            _status?.Dispose();
            TransferManager.CompletedTransfer -= CompletedTransfer;
            TransferManager.Dispose();
            Send<ClientGoodbye>();
            _running = false;
            
            Disconnect();
            SendPackets();
            SendQueue.Clear();
            _socket.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Updated from ServerAiStatusUpdate, after which AiStatusUpdated is raised.
        /// </summary>
        public AiStatus AiStatus { get; private set; }
        public EventHandler AiStatusUpdated;
    }
}
