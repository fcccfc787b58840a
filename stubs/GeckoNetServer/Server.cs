// Stand-in for the GeckoNet server: sessions and keep-alive, presence, match rooms with shared cursors,
// cursor metadata and file transfers relayed slice by slice, the bell, and an AI conversation whose
// reply is composed from the question and streamed word by word. Built on the 004 packet classes.
using System.Net;
using System.Net.Sockets;
using GeckoNet.Common;
using GeckoNet.Common.Data.Ai;
using GeckoNet.Common.Data.Cursor;
using GeckoNet.Common.Data.User;
using GeckoNet.Common.Packets.Ai;
using GeckoNet.Common.Packets.Bell;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Handshake;
using GeckoNet.Common.Packets.Match;
using GeckoNet.Common.Packets.Ping;
using GeckoNet.Common.Packets.Presence;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Packets.Transfer.Handshake;
using GeckoNet.Common.Packets.Transfer.Status;
using GeckoNet.Common.Packets.Transfer.Transmission;
using MessagePack;

namespace GeckoNetServer;

public class Server : IDisposable
{
    private readonly UdpClient _udp;
    private readonly Dictionary<int, Session> _sessions = new();
    private readonly Random _random = new();
    private Thread? _thread;
    private volatile bool _running;
    private int _nextConversation = 1;
    private ulong _rings;

    public Server(int port)
    {
        _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
    }

    public int Port => ((IPEndPoint)_udp.Client.LocalEndPoint!).Port;

    public TimeSpan PingInterval = TimeSpan.FromSeconds(15);

    public int PongsReceived;

    public void Start()
    {
        _running = true;
        _thread = new Thread(Run) { IsBackground = true, Name = "GeckoNet server" };
        _thread.Start();
    }

    private void Run()
    {
        DateTime lastPing = DateTime.UtcNow;
        while (_running)
        {
            try
            {
                if (DateTime.UtcNow - lastPing > PingInterval)
                {
                    lastPing = DateTime.UtcNow;
                    lock (_sessions)
                    {
                        foreach (Session s in _sessions.Values.ToList())
                        {
                            if (DateTime.UtcNow - s.LastSeen > TimeSpan.FromSeconds(60))
                                Drop(s);
                            else
                                s.Send(new ServerPing());
                        }
                    }
                }

                if (!_udp.Client.Poll(100_000, SelectMode.SelectRead))
                    continue;
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data = _udp.Receive(ref from);
                lock (_sessions)
                    Receive(data, from);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
                break;
            }
            catch (Exception e)
            {
                Console.WriteLine("GeckoNet stand-in: " + e);
            }
        }
    }

    private void Receive(byte[] data, IPEndPoint from)
    {
        if (data.Length < 4)
            return;
        int sessionId = BitConverter.ToInt32(data, 0);

        if (sessionId == 0)
        {
            // the client's hello is its session id 0 alone; packets it sends before the server's hello arrives open nothing
            if (data.Length > 4)
                return;
            var session = new Session(this, NewSessionId(), from);
            _sessions[session.Id] = session;
            session.Send(new ServerHello { ServerName = "GeckoNet stand-in", ProtocolVersion = GeckoNetConstants.PROTOCOL_VERSION, SessionId = session.Id });
            return;
        }

        if (!_sessions.TryGetValue(sessionId, out Session? sender))
        {
            new Session(this, 0, from).Send(new ServerSessionInvalidated { Reason = "Unknown session" });
            return;
        }

        sender.EndPoint = from;
        sender.LastSeen = DateTime.UtcNow;

        var reader = new MessagePackReader(new ReadOnlyMemory<byte>(data, 4, data.Length - 4));
        while (!reader.End)
            Handle(sender, MessagePackSerializer.Deserialize<IPacket>(ref reader));
    }

    private int NewSessionId()
    {
        int id;
        do id = _random.Next(1, int.MaxValue);
        while (_sessions.ContainsKey(id));
        return id;
    }

    private IEnumerable<Session> Others(Session s) => _sessions.Values.Where(o => o != s && o.UserId != null);

    private IEnumerable<Session> Room(Session s) => s.MatchId == null ? [] : Others(s).Where(o => o.MatchId == s.MatchId);

    private void Handle(Session s, IPacket packet)
    {
        switch (packet)
        {
            case ClientHello hello:
                s.UserId = hello.UserId;
                s.Information = new UserClientInformation { ClientName = hello.ClientName, GeckoNetProtocolVersion = hello.ProtocolVersion };
                foreach (Session o in Others(s))
                {
                    o.Send(new ServerUserStatusUpdate { UserId = hello.UserId, ClientInformation = s.Information });
                    s.Send(new ServerUserStatusUpdate { UserId = o.UserId!.Value, ClientInformation = o.Information });
                }
                s.Send(new ServerAiStatusUpdate { Status = AiStatus.Online });
                break;
            case ClientPong:
                PongsReceived++;
                break;
            case ClientGoodbye:
                Drop(s);
                break;
            case ClientJoinMatch join:
                Leave(s);
                s.MatchId = join.MatchId;
                foreach (Session o in Room(s))
                {
                    o.Send(new ServerJoinMatch { UserId = s.UserId!.Value });
                    s.Send(new ServerJoinMatch { UserId = o.UserId!.Value });
                    if (o.Cursor != null)
                        s.Send(new ServerCursorMetadata { UserId = o.UserId.Value, Metadata = o.Cursor });
                    foreach (var file in o.Files.Values)
                        Relay(o, s, file.Metadata, file.Data);
                }
                break;
            case ClientLeaveMatch:
                Leave(s);
                break;
            case ClientSharedPosition position:
                foreach (Session o in Room(s))
                    o.Send(new ServerSharedPosition { UserId = s.UserId!.Value, X = position.X, Y = position.Y, Type = position.Type });
                break;
            case ClientCursorMetadata cursor:
                s.Cursor = cursor.Metadata;
                foreach (Session o in Room(s))
                    o.Send(new ServerCursorMetadata { UserId = s.UserId!.Value, Metadata = cursor.Metadata });
                break;
            case ClientRingBell bell:
            {
                var targets = bell.UserId == null ? Room(s) : Others(s).Where(o => o.UserId == bell.UserId);
                foreach (Session o in targets.ToList())
                {
                    _rings++;
                    o.Send(new ServerBellRung { SenderId = s.UserId, Flip = _rings % 2 == 1, RingCount = _rings });
                }
                break;
            }
            case TransferRequest request:
                if (request.Metadata.TotalSize < 0 || !GeckoNetConstants.MaxTransferTypeSizes.TryGetValue(request.Metadata.Type, out int max) || request.Metadata.TotalSize > max)
                {
                    s.Send(new TransferRequestReply(request.Metadata.TransactionId, TransferReplyType.TooBig));
                    break;
                }
                s.Uploads[request.Metadata.TransactionId] = (request.Metadata, new byte[request.Metadata.TotalSize]);
                s.Send(new TransferBegin(request.Metadata));
                break;
            case TransferSlicePacket slice:
                if (!s.Uploads.TryGetValue(slice.TransactionId, out var upload))
                    break;
                if (!slice.Slice.IsValid())
                {
                    s.Send(new TransferRequestSlice(slice.TransactionId, slice.Slice));
                    break;
                }
                if (slice.Slice.Offset >= 0 && slice.Slice.Offset + slice.Slice.Data.Length <= upload.Data.Length)
                    Buffer.BlockCopy(slice.Slice.Data, 0, upload.Data, slice.Slice.Offset, slice.Slice.Data.Length);
                break;
            case TransferStatusUpdate status:
                if (!s.Uploads.TryGetValue(status.TransactionId, out var done))
                    break;
                s.Uploads.Remove(status.TransactionId);
                if (status.NewStatus != TransferStatus.Complete)
                    break;
                if (done.Metadata.Type == TransferType.Cursor)
                    s.Files[done.Metadata.Filename ?? "cursor"] = done;
                var receivers = done.Metadata.TargetUserId == null ? Room(s) : Others(s).Where(o => o.UserId == done.Metadata.TargetUserId);
                foreach (Session o in receivers.ToList())
                    Relay(s, o, done.Metadata, done.Data);
                break;
            case ClientBeginAiConversation:
                s.Send(new ServerAiConversationBegun { ConversationId = _nextConversation++ });
                break;
            case ClientAiMessage message:
                Answer(s, message.ConversationId, message.Message ?? string.Empty);
                break;
            case ClientEndAiConversation:
                break;
        }
    }

    /// <summary>
    /// Hands a finished upload on to one receiver: the metadata names the uploader as source and the
    /// receiver as destination (a push from the uploader), so the receiver only takes slices in.
    /// </summary>
    private void Relay(Session from, Session to, TransferMetadata metadata, byte[] data)
    {
        var relayed = new TransferMetadata
        {
            TransactionId = _random.Next(int.MinValue, int.MaxValue),
            Type = metadata.Type,
            Direction = TransferDirection.Push,
            TotalSize = data.Length,
            Filename = metadata.Filename,
            InitiatorUserId = from.UserId,
            TargetUserId = to.UserId,
        };
        to.Send(new TransferBegin(relayed));
        for (int offset = 0; offset < data.Length; offset += GeckoNetConstants.MAX_SLICE_SIZE)
        {
            byte[] part = new byte[Math.Min(GeckoNetConstants.MAX_SLICE_SIZE, data.Length - offset)];
            Buffer.BlockCopy(data, offset, part, 0, part.Length);
            to.Send(new TransferSlicePacket(relayed.TransactionId, new TransferSlice(offset, part)));
        }
        to.Send(new TransferStatusUpdate(relayed.TransactionId, TransferStatus.Complete));
    }

    /// <summary>
    /// Composes a reply from the question (its words, the longest one, whether it asks) and streams it.
    /// </summary>
    private void Answer(Session s, int conversationId, string question)
    {
        string[] words = question.Split([' ', '\t', '\n'], StringSplitOptions.RemoveEmptyEntries);
        string longest = words.OrderByDescending(w => w.Length).FirstOrDefault() ?? string.Empty;
        string reply = question.TrimEnd().EndsWith("?")
            ? $"You ask about \"{longest}\". Your question has {words.Length} words; I am a stand-in and know no more about \"{longest}\" than you told me."
            : $"You said {words.Length} words, the longest being \"{longest}\". Ask me a question and I will think about it.";

        ThreadPool.QueueUserWorkItem(_ =>
        {
            foreach (string token in reply.Split(' '))
            {
                Thread.Sleep(60);
                lock (_sessions)
                    s.Send(new ServerAiMessageToken { ConversationId = conversationId, Token = token + " " });
            }
            lock (_sessions)
                s.Send(new ServerAiMessageComplete { ConversationId = conversationId });
        });
    }

    private void Leave(Session s)
    {
        if (s.MatchId == null)
            return;
        foreach (Session o in Room(s))
            o.Send(new ServerLeaveMatch { UserId = s.UserId!.Value });
        s.MatchId = null;
    }

    private void Drop(Session s)
    {
        Leave(s);
        _sessions.Remove(s.Id);
        if (s.UserId == null || _sessions.Values.Any(o => o.UserId == s.UserId))
            return;
        foreach (Session o in Others(s))
            o.Send(new ServerUserStatusUpdate { UserId = s.UserId.Value, ClientInformation = null });
    }

    public void Dispose()
    {
        _running = false;
        _udp.Close();
        _thread?.Join(1000);
    }

    private sealed class Session : GeckoNetSender
    {
        private readonly Server _server;
        public readonly int Id;
        public IPEndPoint EndPoint;
        public DateTime LastSeen = DateTime.UtcNow;
        public int? UserId;
        public UserClientInformation? Information;
        public int? MatchId;
        public CursorMetadata? Cursor;
        public readonly Dictionary<int, (TransferMetadata Metadata, byte[] Data)> Uploads = new();
        public readonly Dictionary<string, (TransferMetadata Metadata, byte[] Data)> Files = new();

        public Session(Server server, int id, IPEndPoint endPoint)
        {
            _server = server;
            Id = id;
            EndPoint = endPoint;
            ProtocolVersion = GeckoNetConstants.PROTOCOL_VERSION;
        }

        // one packet a datagram, so slices stay under the client's buffer
        public override void Send(IPacket packet)
        {
            base.Send(packet);
            SendPackets();
        }

        public override void Send(byte[] buffer) => _server._udp.Send(buffer, buffer.Length, EndPoint);
    }
}
