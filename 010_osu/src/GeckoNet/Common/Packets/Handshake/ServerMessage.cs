/*
 * Holds a server notice with text, an RGB colour, a display time and a Massive flag. The binary
 * Write and Read move none of these fields onto or off the wire.
 */
using System;
using System.Drawing;
using System.IO;

namespace GeckoNet.Common.Packets.Handshake {
    [PacketImplemention(3)]
    public sealed class ServerMessage : IPacket {
        public string Message;
        public byte R, G, B;
        public int Time;
        public bool Massive;

        public ServerMessage() {
            Message = String.Empty;
            // The default display time is 5000. This constructor leaves the colour at 0,0,0 and
            // Massive false.
            Time = 5000;
        }

        public ServerMessage(string message, Color color, int time, bool massive) {
            // A null message becomes the empty string, so Message is not null after either
            // constructor.
            Message = message ?? String.Empty;
            R = color.R;
            G = color.G;
            B = color.B;
            Time = time;
            Massive = massive;
        }

        public PacketId PacketId => PacketId.ServerMessage;
        public void Write(BinaryWriter writer) {}

        public void Read(BinaryReader reader) {}
    }
}
