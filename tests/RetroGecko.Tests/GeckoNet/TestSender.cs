using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeckoNet.Common;
using GeckoNet.Common.Transfer;
using MessagePack;

namespace RetroGecko.Tests.GeckoNet;

// One end of a GeckoNet link: its queued packets go out as one datagram (session id, then MessagePack union values)
// and are read back the way the client reads what it receives.
internal sealed class TestSender : GeckoNetSender
{
    private readonly List<IPacket> _received = [];

    public int Datagrams { get; private set; }

    public TestSender(int protocolVersion = GeckoNetConstants.PROTOCOL_VERSION)
    {
        ProtocolVersion = protocolVersion;
    }

    public override void WritePacketHeader(BinaryWriter writer) => writer.Write(1234);

    public override void Send(byte[] buffer)
    {
        Datagrams++;
        using var stream = new MemoryStream(buffer, false) { Position = 4 };
        while (buffer.Length - stream.Position > 0)
            _received.Add(MessagePackSerializer.Deserialize<IPacket>(stream));
    }

    public List<IPacket> Flush()
    {
        SendPackets();
        var packets = _received.ToList();
        _received.Clear();
        return packets;
    }
}

internal sealed class TestPeer
{
    public readonly TestSender Sender = new();
    public readonly TransferManager Manager;
    public readonly List<GeckoNetTransfer> Completed = [];

    public TestPeer(int? userId)
    {
        Manager = new TransferManager(Sender) { UserId = userId };
        Manager.CompletedTransfer += (_, transfer) => Completed.Add(transfer);
    }

    // Hands a packet to this peer after a trip over the wire, as a server would.
    public void Receive(IPacket packet)
    {
        var wire = new TestSender();
        wire.Send(packet);
        foreach (var received in wire.Flush())
            Manager.HandlePacket(received);
    }
}
