using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GeckoNet.Common;

public static class PacketHelper
{
    private static readonly Dictionary<Type, int> _packetVersions;

    static PacketHelper()
    {
        _packetVersions = new Dictionary<Type, int>();

        var packets = Assembly.GetExecutingAssembly().GetTypes()
            .Where(t => t.IsAssignableTo(typeof(IPacket)) && t != typeof(IPacket));

        foreach (var packet in packets)
        {
            var existingAttribute = packet.GetCustomAttribute<PacketImplementionAttribute>();

            if (existingAttribute == null)
                throw new Exception($"{packet.FullName} is missing [PacketImplementionAttribute]");

            _packetVersions[packet] = existingAttribute.ProtocolVersion;
        }
    }

    public static bool IsPacketCompatible(int protocolVersion, Type packet) =>
        _packetVersions[packet] <= protocolVersion;
}

[AttributeUsage(AttributeTargets.Class)]
public class PacketImplementionAttribute(int protocolVersion) : Attribute
{
    public readonly int ProtocolVersion = protocolVersion;
}
