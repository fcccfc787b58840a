/*
 * Keeps a UDP connection to a GeckoNet server on a dedicated background thread and turns incoming
 * packets into game-side effects: multiplayer cursors, online user presence, notifications, AI
 * conversations, bell rings and file transfers. The constructor resolves the host and starts Run,
 * which loops through transfer updates, queued sends, timeout checks and a short socket poll, and
 * hands each received datagram to HandlePacket. Connection bookkeeping (session id, ping time,
 * attempt counters) is updated directly on the network thread. Anything touching game state,
 * including the user list and the public events, is posted to GameBase.Scheduler so it runs on the
 * game thread. Dispose ends the loop by clearing _running and closing the socket.
 */
using GeckoNet.Common;
using GeckoNet.Common.Data.Ai;
using GeckoNet.Common.Data.Cursor;
using GeckoNet.Common.Data.User;
using GeckoNet.Common.Packets;
using GeckoNet.Common.Packets.Ai;
using GeckoNet.Common.Packets.Bell;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Handshake;
using GeckoNet.Common.Packets.Match;
using GeckoNet.Common.Packets.Ping;
using GeckoNet.Common.Packets.Presence;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Transfer;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Edit;
using osu.GameModes.Online.GeckoNet;
using osu.GameModes.Online.GeckoNet.Ai;
using osu.GameModes.Play;
using osu.Graphics.Notifications;
using osu.Online;
using osu.Online.Social;
using osu_common;
using osu_common.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace osu.GameModes.Online.GeckoNet
{
    public class GeckoNetClient : GeckoNetSender, IDisposable
    {
        /// <summary>
        /// Assigned from ServerHello and written at the front of outgoing data; stays 0 until the
        /// first hello arrives, and keeps its old value across reconnects until a new hello
        /// replaces it.
        /// </summary>
        private int _sessionId;
        /// <summary>
        /// Volatile because Dispose may clear it from another thread while Run is looping; once
        /// false, the loop exits and Send(IPacket) drops packets.
        /// </summary>
        private volatile bool _running;
        private Socket _socket;

        private readonly string _host;
        private readonly IPAddress _address;
        /// <summary>
        /// Set only when a ServerHello arrives, so between a Connect and the server's reply the
        /// client counts as not connected and is retried every 2 seconds.
        /// </summary>
        private bool _connected;

        private DateTime _lastPingTimeUtc;
        private DateTime _lastConnectTimeUtc;

        public readonly TransferManager TransferManager;

        /// <summary>
        /// Only changed inside scheduled delegates, so readers of Users should be on the game
        /// thread.
        /// </summary>
        private readonly List<GeckoNetUser> _users;
        private readonly ReadOnlyCollection<GeckoNetUser> _usersReadOnly;
        
        public ReadOnlyCollection<GeckoNetUser> Users => _usersReadOnly;
        
        public AiStatus AiStatus { get; private set; }

        public EventHandler Connected;
        public EventHandler Disconnected;
        public EventHandler AiStatusUpdated;

        /// <summary>
        /// Never reset, so it caps the tries over the client's whole lifetime: with 100, the 102nd
        /// call to Connect gives up.
        /// </summary>
        private const int MaxTotalConnectAttempts = 100;
        /// <summary>
        /// Reset to 0 by each ServerHello, so it caps consecutive failures: with 10, tries 1
        /// through 11 go ahead and the next Connect call disposes the client.
        /// </summary>
        private const int MaxConnectAttempts = 10;

        private int _totalConnectAttempts;
        private int _connectAttempts;

        public GeckoNetClient(string host)
        {
            _host = host;

            // The address is resolved once here and reused for every reconnect, so a DNS change is
            // not picked up while the client lives.
            IPAddress address = ResolveIPv4(host);
            if (address == null)
                throw new Exception($"The host {host} could not be resolved to an IPv4 address.");

            _address = address;

            // A placeholder socket so the field is never null; Connect closes it and binds a fresh
            // one before any traffic.
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            TransferManager = new TransferManager(this);
            TransferManager.HasUserId = true;
            TransferManager.UserId = GameBase.User.Id;
            TransferManager.CompletedTransfer += CompletedTransfer;

            _users = new List<GeckoNetUser>();
            _usersReadOnly = _users.AsReadOnly();

            // A background thread does not keep the process alive when the game exits.
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "GeckoNet";
            thread.Start();
        }

        /// <summary>
        /// Returns the first IPv4 address for the host, or null when the lookup throws or yields
        /// only non-IPv4 addresses.
        /// </summary>
        private static IPAddress ResolveIPv4(string host)
        {
            IPAddress[] addresses;
            try
            {
                addresses = Dns.GetHostAddresses(host);
            }
            catch
            {
                return null;
            }

            if (addresses == null)
                return null;

            for (int i = 0; i < addresses.Length; i++)
            {
                IPAddress address = addresses[i];
                if (address != null && address.AddressFamily == AddressFamily.InterNetwork)
                    return address;
            }

            return null;
        }

        /// <summary>
        /// Puts the current session id at the front of outgoing data so the server can match it to
        /// this client.
        /// </summary>
        public override void WritePacketHeader(BinaryWriter writer)
        {
            writer.Write(_sessionId);
        }

        public override void Send(byte[] buffer)
        {
            _socket.Send(buffer);
        }

        /// <summary>
        /// Packets queued after Dispose has cleared _running are silently dropped.
        /// </summary>
        public override void Send(IPacket packet)
        {
            if (!_running)
                return;

            base.Send(packet);
        }

        /// <summary>
        /// Tears down the old socket and starts a new session attempt; the session only counts as
        /// connected once HandlePacket sees a ServerHello. Past either attempt limit it disposes
        /// the whole client instead, which stops Run.
        /// </summary>
        private void Connect(bool reconnection)
        {
            // Raises Disconnected and clears the user list on the game thread before the new
            // attempt.
            if (_connected)
                Disconnect();

            if (_connectAttempts > MaxConnectAttempts)
            {
                ShowConnectionResult($"Couldn't connect after {MaxConnectAttempts} retries");
                Dispose();
                return;
            }

            if (_totalConnectAttempts > MaxTotalConnectAttempts)
            {
                ShowConnectionResult($"Couldn't connect after {MaxTotalConnectAttempts} total retries");
                Dispose();
                return;
            }

            _connectAttempts++;
            _totalConnectAttempts++;
            _connected = false;
            // Stamped before any socket work, so if Bind, Connect or Send throws, Run still waits
            // 2 seconds before retrying.
            _lastConnectTimeUtc = DateTime.UtcNow;

            try
            {
                _socket.Close();
            }
            catch {}
            
            try
            {
                _socket.Dispose();
            }
            catch {}
            
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Binds to an ephemeral local port; UDP Connect only fixes the default remote
            // endpoint, and no handshake happens at this level.
            _socket.Bind(new IPEndPoint(IPAddress.Any, 0));
            _socket.Connect(new IPEndPoint(_address, 6727));
            // Sends a 4-byte initial datagram before any session exists; the reply the code acts
            // on is the server's ServerHello.
            _socket.Send(BitConverter.GetBytes(0));

            _lastPingTimeUtc = DateTime.UtcNow;
            // Resetting the ping time gives the new session the full 45-second window before it
            // can time out.
            _lastConnectTimeUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// The network loop: each pass updates transfers, flushes queued packets, checks timeouts,
        /// then waits at most 1000 microseconds for a datagram, so queued sends go out roughly once
        /// a millisecond when idle.
        /// </summary>
        private void Run()
        {
            _running = true;

            try
            {
                // A failure here is swallowed; _connected stays false and the loop retries 2
                // seconds later.
                Connect(false);
            }
            catch (Exception)
            {
            }

            // Receive buffer of 61440 bytes, reused for every datagram.
            byte[] buffer = new byte[60 * 1024];

            while (_running)
            {
                try
                {
                    TransferManager.Update();

                    SendPackets();

                    DateTime utcNow = DateTime.UtcNow;

                    // If the system clock moves backwards, the stored times are pulled back to now
                    // so the elapsed checks below are not stuck waiting for the clock to catch up.
                    if (utcNow - _lastPingTimeUtc < TimeSpan.Zero)
                        _lastPingTimeUtc = utcNow;

                    if (utcNow - _lastConnectTimeUtc < TimeSpan.Zero)
                        _lastConnectTimeUtc = utcNow;

                    // A connected session with no ServerPing or hello for 45 seconds is treated as
                    // dead and reconnected.
                    if (_connected && utcNow - _lastPingTimeUtc > TimeSpan.FromSeconds(45))
                    {
                        ShowConnectionResult("GeckoNet timed out");
                        Connect(true);
                        continue;
                    }

                    // While waiting for a ServerHello, a fresh attempt is made every 2 seconds,
                    // which is what advances the attempt counters toward their limits.
                    if (!_connected && utcNow - _lastConnectTimeUtc > TimeSpan.FromSeconds(2))
                    {
                        Connect(true);
                        continue;
                    }

                    if (!_socket.Poll(1000, SelectMode.SelectRead))
                        continue;

                    // Dispose may have run while Poll was waiting; checking here avoids reading
                    // from a socket that is being closed.
                    if (!_running)
                        break;

                    int bytesReceived = _socket.Receive(buffer);
                    if (bytesReceived <= 0)
                        continue;

                    // One datagram may hold several packets; HandlePacket is called for each of
                    // them on this thread.
                    PacketMsgPackCompat.DeserializeMany(buffer, 0, bytesReceived, HandlePacket);
                }
                catch (ObjectDisposedException)
                {
                    // Dispose closed the socket, which ends the loop.
                    break;
                }
                catch (SocketException ex)
                {
                    if (!_running)
                        break;

                    // These codes come from the socket being closed or interrupted, so the loop
                    // stops; any other socket error is ignored and the loop carries on.
                    if (ex.SocketErrorCode == SocketError.Interrupted ||
                        ex.SocketErrorCode == SocketError.NotSocket ||
                        ex.SocketErrorCode == SocketError.OperationAborted)
                        break;
                }
                catch (Exception)
                {
                }
            }
        }

        [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
        private void ShowConnectionResult(string message)
        {
            GameBase.Scheduler.Add(delegate
            {
            }, true);
        }

        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        [SuppressMessage("ReSharper", "InlineTemporaryVariable")]
        [SuppressMessage("ReSharper", "MergeSequentialChecks")]
        [SuppressMessage("ReSharper", "ReplaceWithSingleAssignment.True")]
        [SuppressMessage("ReSharper", "CheckNamespace")]
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        private void HandlePacket(IPacket packet)
        {
            // Dispatches one packet by type. Values are copied into locals before scheduling so
            // each closure captures a plain value; game-side work runs later on the game thread.
            if (packet is ServerHello serverHello)
            {
                ProtocolVersion = serverHello.ProtocolVersion;

                // Marks the session live and resets the consecutive-attempt counter, so the
                // per-run retry limit only counts failures in a row.
                _connected = true;
                _sessionId = serverHello.SessionId;
                _lastPingTimeUtc = DateTime.UtcNow;
                _connectAttempts = 0;

                ClientHello clientHello = new ClientHello();
                // The client states its own protocol version here, separate from the
                // ProtocolVersion taken from the server above.
                clientHello.ProtocolVersion = 5;
                clientHello.ClientName = Constants.General.BUILD_NAME;
                clientHello.ServerDomain = _host;
                clientHello.UserId = GameBase.User.Id;

                GameBase.Scheduler.Add(delegate
                {
                    Connected?.Invoke(this, EventArgs.Empty);
                }, true);

                // Goes through Send(IPacket), so it is dropped if the client has already been
                // disposed.
                Send(clientHello);
            }
            else if (packet is ServerSessionInvalidated serverSessionInvalidated)
            {
                string reason = serverSessionInvalidated.Reason;
                if (string.IsNullOrEmpty(reason))
                    reason = "Failed to connect for an unknown reason";

                ShowConnectionResult(reason);
                // An invalidated session triggers a fresh connect right away, counting toward both
                // attempt limits.
                Connect(true);
            }
            else if (packet is ServerPing)
            {
                // Each ping refreshes the 45-second timeout checked in Run.
                _lastPingTimeUtc = DateTime.UtcNow;
                Send(new ClientPong());
            }
            else if (packet is ServerSharedPosition pos)
            {
                // The default type is an ordinary cursor move and Miss marks a miss; any other
                // type is ignored.
                if (pos.Type == default(SharedPositionType))
                {
                    GameBase.Scheduler.Add(delegate
                    {
                        MultiCursorsManager.UpdateCursor(pos);
                    }, true);
                }
                else if (pos.Type == SharedPositionType.Miss)
                {
                    GameBase.Scheduler.Add(delegate
                    {
                        MultiCursorsManager.AddMiss(pos);
                    }, true);
                }
            }
            else if (packet is ServerJoinMatch match)
            {
                var matchUserId = match.UserId;
                GameBase.Scheduler.Add(delegate
                {
                    MultiCursorsManager.AddUser(matchUserId);
                }, true);
            }
            else if (packet is ServerLeaveMatch leaveMatch)
            {
                var id = leaveMatch.UserId;
                GameBase.Scheduler.Add(delegate
                {
                    MultiCursorsManager.RemoveUser(id);
                }, true);
            }
            else if (packet is ServerCursorMetadata cursorMetadata)
            {
                var id = cursorMetadata.UserId;
                var md = cursorMetadata.Metadata;
                GameBase.Scheduler.Add(delegate
                {
                    MultiCursorsManager.HandleCursorMetadata(id, md);
                }, true);
            }
            else if (packet is ServerUserStatusUpdate userStatusUpdate)
            {
                var userId = userStatusUpdate.UserId;
                var info = userStatusUpdate.ClientInformation;
                var online = userStatusUpdate.Online;

                GameBase.Scheduler.Add(delegate
                {
                    // An offline status removes every entry with that id; an online one adds the
                    // user or updates the existing entry's client information.
                    if (!online)
                    {
                        RemoveUserFromList(userId);
                        return;
                    }

                    GeckoNetUser user = FindUser(userId);
                    if (user == null)
                    {
                        _users.Add(new GeckoNetUser
                        {
                            UserId = userId,
                            ClientInformation = info
                        });
                    }
                    else
                    {
                        user.ClientInformation = info;
                    }
                }, true);
            }
            else if (packet is ServerMessage message)
            {
                string text = message.Message;
                int time = message.Time;
                var massive = message.Massive;
                byte r = message.R;
                byte g = message.G;
                byte b = message.B;

                GameBase.Scheduler.Add(delegate
                {
                    if (massive)
                        NotificationManager.ShowMessageMassive(text, time, NotificationManager.NotificationType.Info);
                    else
                        NotificationManager.ShowMessage(text, new Color(r, g, b), time, null);
                }, true);
            }
            else if (packet is ServerAiStatusUpdate aiStatus)
            {
                var _aiStatus = aiStatus.Status;

                GameBase.Scheduler.Add(delegate
                {
                    AiStatus = _aiStatus;
                    AiStatusUpdated?.Invoke(this, EventArgs.Empty);
                }, true);
            }
            else if (packet is ServerAiConversationBegun conversationBegun)
            {
                int conversationId = conversationBegun.ConversationId;
                GameBase.Scheduler.Add(delegate
                {
                    // If the AI screen is not the running game mode, the server is told to end the
                    // conversation at once instead of leaving it open.
                    AskPippi pippi = GameBase.RunningGameMode as AskPippi;
                    if (pippi == null)
                    {
                        Send(new ClientEndAiConversation { ConversationId = conversationId });
                        return;
                    }

                    pippi.StartConversation(conversationId);
                }, true);
            }
            else if (packet is ServerAiMessageToken messageToken)
            {
                string token = messageToken.Token;
                GameBase.Scheduler.Add(delegate
                {
                    // Tokens and completions that arrive while the AI screen is not running are
                    // dropped.
                    AskPippi pippi = GameBase.RunningGameMode as AskPippi;
                    if (pippi == null)
                        return;
                    pippi.HandlePippiToken(token);
                }, true);
            }
            else if (packet is ServerAiMessageComplete)
            {
                GameBase.Scheduler.Add(delegate
                {
                    AskPippi pippi = GameBase.RunningGameMode as AskPippi;
                    if (pippi == null)
                        return;
                    pippi.CompletePippiMessage();
                }, true);
            }
            else if (packet is ServerBellRung bellRung)
            {
                int? senderId = bellRung.SenderId;
                bool flip = bellRung.Flip;
                ulong ringCount = bellRung.RingCount;

                // don't even bother getting the bell played / notification at all if the bell is disabled
                if (ConfigManager.sGeckoNetDisableBell) return;

                GameBase.Scheduler.Add(delegate
                {
                    MatchSetup setup = GameBase.RunningGameMode as MatchSetup;
                    setup?.RingBell(flip, ringCount);

                    if (senderId.HasValue)
                        NotificationManager.ShowMessage(BanchoClient.GetUserById(senderId.Value, true).Name + " is ringing your bell!", Color.Yellow, 5000, null);

                    AudioEngine.PlaySample("bell-ring", 100, SkinSource.ExceptBeatmap);
                    GameBase.FlashWindow(false);
                }, true);
            }
            else
            {
                // Any packet type not handled above is passed to the transfer manager.
                if (TransferManager != null)
                    TransferManager.HandlePacket(packet);
            }
        }

        /// <summary>
        /// Only completed transfers whose metadata type is the enum's default value are treated as
        /// cursor assets; null transfers, missing metadata and other types are ignored.
        /// </summary>
        private void CompletedTransfer(object sender, GeckoNetTransfer transfer)
        {
            if (transfer == null) return;
            if (transfer.Metadata == null) return;
            if (transfer.Metadata.Type != default(TransferType)) return;

            var t = transfer;
            GameBase.Scheduler.Add(delegate
            {
                MultiCursorsManager.HandleCursorAsset(t);
            }, true);
        }

        /// <summary>
        /// Only posts the disconnect to the game thread; the socket itself is replaced by Connect.
        /// </summary>
        private void Disconnect()
        {
            GameBase.Scheduler.Add(delegate
            {
                Disconnected?.Invoke(this, EventArgs.Empty);
                _users.Clear();
            }, true);
        }

        private GeckoNetUser FindUser(int userId)
        {
            for (int i = 0; i < _users.Count; i++)
            {
                GeckoNetUser user = _users[i];
                if (user != null && user.UserId == userId)
                    return user;
            }

            return null;
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not skip the next element, which lets it remove every
        /// duplicate entry for the id.
        /// </summary>
        private void RemoveUserFromList(int userId)
        {
            for (int i = _users.Count - 1; i >= 0; i--)
            {
                GeckoNetUser user = _users[i];
                if (user != null && user.UserId == userId)
                    _users.RemoveAt(i);
            }
        }

        /// <summary>
        /// Shuts the client down in order: notify the game thread, detach and dispose the transfer
        /// manager, send a goodbye, then stop the loop and close the socket. It can run on the
        /// network thread too, when Connect reaches an attempt limit.
        /// </summary>
        public void Dispose()
        {
            GameBase.Scheduler.Add(delegate
            {
                Disconnected?.Invoke(this, EventArgs.Empty);
                _users.Clear();
            }, true);

            try
            {
                if (TransferManager != null)
                {
                    TransferManager.CompletedTransfer -= CompletedTransfer;
                    TransferManager.Dispose();
                }
            }
            catch { }

            try
            {
                // Queued and flushed while _running is still true, since Send(IPacket) discards
                // packets once it is cleared.
                Send<ClientGoodbye>();
                SendPackets();
            }
            catch { }

            _running = false;
            // Drops anything still queued so no packets go out after shutdown.
            SendQueue.Clear();

            try
            {
                if (_socket != null)
                {
                    // Closing the socket makes a pending Poll or Receive in Run throw, which ends
                    // the loop.
                    _socket.Close();
                    _socket.Dispose();
                }
            }
            catch { }

            GC.SuppressFinalize(this);
        }
    }
}
