using System.Collections.Concurrent;
using System.IO;
using System.Text;
using MessagePack;
using MessagePack.Resolvers;

namespace GeckoNet.Common;

public abstract class GeckoNetSender
{
    protected readonly ConcurrentQueue<IPacket> SendQueue = new();

    protected int ProtocolVersion { private get; set; } = 1;

    static GeckoNetSender()
    {
        // MessagePack 2.5 does not find the checked-in generated resolver by itself: put it in front of the default one
        MessagePackSerializer.DefaultOptions = MessagePackSerializer.DefaultOptions.WithResolver(
            CompositeResolver.Create(GeneratedMessagePackResolver.Instance, MessagePackSerializer.DefaultOptions.Resolver));
    }

    public abstract void Send(byte[] buffer);

    public virtual void Send(IPacket packet)
    {
        if (!PacketHelper.IsPacketCompatible(ProtocolVersion, packet.GetType()))
            return;
        SendQueue.Enqueue(packet);
    }

    public void Send<TPacket>() where TPacket : IPacket, new()
    {
        Send(new TPacket());
    }

    public virtual void WritePacketHeader(BinaryWriter writer)
    {
    }

    public virtual void BeforeSendPacket(IPacket packet)
    {
    }

    public void SendPackets()
    {
        if (SendQueue.IsEmpty)
            return;

        using var ms = new MemoryStream();
        using var writer = new BinaryWriter(ms, Encoding.UTF8);

        WritePacketHeader(writer);

        while (SendQueue.TryDequeue(out var packet))
        {
            BeforeSendPacket(packet);
            MessagePackSerializer.Serialize(ms, packet);
        }

        Send(ms.ToArray());
    }
}
