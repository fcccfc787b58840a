/*
 * Defines a packet with no payload: Write and Read touch no bytes, so its PacketId alone carries
 * the meaning.
 */
using System.IO;

namespace GeckoNet.Common.Packets.Handshake {
    [PacketImplemention(2)]
    public sealed class ClientGoodbye : IPacket {
        public PacketId PacketId => PacketId.ClientGoodbye;
        public void Write(BinaryWriter writer) { }
        public void Read(BinaryReader reader) { }
    }
}
