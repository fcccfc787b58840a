using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using GeckoNet.Common;
using GeckoNet.Common.Packets.Bell;
using GeckoNet.Common.Packets.Handshake;
using GeckoNet.Common.Packets.Ping;
using GeckoNet.Common.Packets.Presence;
using GeckoNet.Common.Packets.Transfer;
using MessagePack;
using Xunit;

namespace RetroGecko.Tests.GeckoNet;

public class PacketTests
{
    [Fact]
    public void EveryPacketRoundTripsThroughTheSerializer()
    {
        var unionKeys = typeof(IPacket).GetCustomAttributes<UnionAttribute>().ToDictionary(u => u.SubType, u => u.Key);
        var packetTypes = typeof(IPacket).Assembly.GetTypes()
            .Where(t => typeof(IPacket).IsAssignableFrom(t) && !t.IsInterface)
            .OrderBy(t => unionKeys.TryGetValue(t, out var key) ? key : -1)
            .ToList();
        Assert.Equal(unionKeys.Keys.OrderBy(t => t.FullName), packetTypes.OrderBy(t => t.FullName));

        var sender = new TestSender();
        var packets = packetTypes.Select((t, i) => (IPacket)Sample(t, i * 10)).ToList();
        foreach (var packet in packets)
            sender.Send(packet);
        var received = sender.Flush();

        Assert.Equal(1, sender.Datagrams);
        Assert.Equal(packets.Count, received.Count);
        for (int i = 0; i < packets.Count; i++)
        {
            AssertSameKeys(packets[i], received[i]);

            var reader = new MessagePackReader(MessagePackSerializer.Serialize(packets[i]));
            Assert.Equal(2, reader.ReadArrayHeader());
            Assert.Equal(unionKeys[packets[i].GetType()], reader.ReadInt32());
        }
    }

    [Fact]
    public void NilFieldsComeBackAsNil()
    {
        var sender = new TestSender();
        sender.Send(new ServerUserStatusUpdate { UserId = 3, ClientInformation = null });
        sender.Send(new ClientRingBell { UserId = null });
        sender.Send(new ServerSessionInvalidated());
        var received = sender.Flush();

        var status = Assert.IsType<ServerUserStatusUpdate>(received[0]);
        Assert.Equal(3, status.UserId);
        Assert.False(status.Online);
        Assert.Null(Assert.IsType<ClientRingBell>(received[1]).UserId);
        Assert.Null(Assert.IsType<ServerSessionInvalidated>(received[2]).Reason);
    }

    [Fact]
    public void SenderDropsPacketsNewerThanTheServerProtocol()
    {
        var sender = new TestSender(protocolVersion: 1);
        sender.Send(new ClientPong());
        sender.Send(new ClientRingBell { UserId = 2 });
        sender.Send(new ClientGoodbye());

        Assert.IsType<ClientPong>(Assert.Single(sender.Flush()));
        Assert.Empty(sender.Flush());
        Assert.Equal(1, sender.Datagrams);
    }

    private static IEnumerable<PropertyInfo> KeyedProperties(Type type) =>
        type.GetProperties().Where(p => p.GetCustomAttribute<KeyAttribute>() != null);

    private static object Sample(Type type, int seed)
    {
        if (Nullable.GetUnderlyingType(type) is { } inner)
            return Sample(inner, seed);
        if (type.IsEnum)
            return Enum.GetValues(type).Cast<object>().Last();
        if (type == typeof(string))
            return "value " + seed;
        if (type == typeof(int))
            return -100000 - seed;
        if (type == typeof(short))
            return (short)(-300 - seed);
        if (type == typeof(byte))
            return (byte)(200 + seed % 50);
        if (type == typeof(ulong))
            return ulong.MaxValue - (ulong)seed;
        if (type == typeof(float))
            return seed + 0.25f;
        if (type == typeof(bool))
            return true;
        if (type == typeof(byte[]))
            return Enumerable.Range(seed, 40).Select(i => (byte)i).ToArray();
        if (type == typeof(TransferSlice))
            return new TransferSlice(seed, (byte[])Sample(typeof(byte[]), seed));

        object value = FormatterServices.GetUninitializedObject(type);
        foreach (var property in KeyedProperties(type))
            property.SetValue(value, Sample(property.PropertyType, seed + property.GetCustomAttribute<KeyAttribute>().IntKey.Value));
        return value;
    }

    private static void AssertSameKeys(object expected, object actual)
    {
        var type = expected.GetType();
        if (type.GetCustomAttribute<MessagePackObjectAttribute>() == null)
        {
            Assert.Equal(expected, actual);
            return;
        }

        Assert.IsType(type, actual);
        foreach (var property in KeyedProperties(type))
            AssertSameKeys(property.GetValue(expected), property.GetValue(actual));
    }
}
