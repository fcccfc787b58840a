using System.Drawing;
using MessagePack;

namespace GeckoNet.Common.Packets.Handshake;

[PacketImplemention(3)]
[MessagePackObject]
public class ServerMessage : IPacket
{
    [Key(0)] public string Message { get; set; }
    [Key(1)] public byte R { get; set; }
    [Key(2)] public byte G { get; set; }
    [Key(3)] public byte B { get; set; }
    [Key(4)] public int Time { get; set; }
    [Key(5)] public bool Massive { get; set; }

    public ServerMessage()
    {
    }

    public ServerMessage(string message, Color color, int time = 5000, bool massive = false)
    {
        Message = message;
        R = color.R;
        G = color.G;
        B = color.B;
        Time = time;
        Massive = massive;
    }
}
