/*
 * Defines the ping and pong packets. Neither writes or reads any bytes, so each exchange is
 * identified by its PacketId alone.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Ping {
    [PacketImplemention(1)]
    public sealed class ClientPong : IPacket {
        public PacketId PacketId => PacketId.ClientPong;
        public void Write(BinaryWriter writer) { }
        public void Read(BinaryReader reader) { }
    }

    [PacketImplemention(1)]
    public sealed class ServerPing : IPacket {
        public PacketId PacketId => PacketId.ServerPing;
        public void Write(BinaryWriter writer) { }
        public void Read(BinaryReader reader) { }
    }
}
