using System.IO;
using osu_common;
using osu_common.Bancho.Enums;
using osu_common.Bancho.Objects;
using osu_common.Helpers;
using Xunit;

namespace RetroGecko.Tests.Client.Online;

public class BanchoPacketTests
{
    private static SerializationReader roundTrip(osu_common.Bancho.bSerializable obj)
    {
        MemoryStream ms = new MemoryStream();
        obj.WriteToStream(new SerializationWriter(ms));
        ms.Position = 0;
        return new SerializationReader(ms);
    }

    [Fact]
    public void MatchKeepsSettingsSlotsAndAnEmptyPassword()
    {
        bMatch match = new bMatch(MatchTypes.Standard, MatchScoringTypes.Accuracy, MatchTeamTypes.TagCoop, PlayModes.Taiko,
            "game", null, 4, "artist - title", "abc", 77, Mods.Hidden | Mods.DoubleTime, 5) { matchId = 3 };
        match.slotId[1] = 5;
        match.slotStatus[1] = SlotStatus.Ready;

        bMatch read = new bMatch(roundTrip(match));

        Assert.Equal(3, read.matchId);
        Assert.Null(read.gamePassword);
        Assert.Equal("artist - title", read.beatmapName);
        Assert.Equal(Mods.Hidden | Mods.DoubleTime, read.activeMods);
        Assert.Equal(MatchTeamTypes.TagCoop, read.matchTeamType);
        Assert.Equal(new[] { -1, 5, -1, -1, -1, -1, -1, -1 }, read.slotId);
        Assert.Equal(SlotStatus.Locked, read.slotStatus[4]);
        Assert.Equal(1, read.slotUsedCount);
    }

    [Fact]
    public void MessageWithoutSenderAndNestedStatsRoundTrip()
    {
        bMessage message = new bMessage(roundTrip(new bMessage(null, "#osu", "héllo")));
        Assert.Null(message.sender);
        Assert.Equal("#osu", message.target);
        Assert.Equal("héllo", message.message);

        bUserStats stats = new bUserStats(roundTrip(new bUserStats
        {
            userId = 9, accuracy = 0.5f, totalScore = 1L << 40,
            status = new bStatusUpdate { status = bStatus.Playing, beatmapChecksum = "x", currentMods = Mods.Key7 }
        }));
        Assert.Equal(9, stats.userId);
        Assert.Equal(1L << 40, stats.totalScore);
        Assert.Equal(bStatus.Playing, stats.status.status);
        Assert.Equal(Mods.Key7, stats.status.currentMods);
    }

    [Fact]
    public void MatchJoinWrittenThroughItsBinaryWriterCastReadsBack()
    {
        bMatchJoin join = new bMatchJoin(roundTrip(new bMatchJoin(12, "secret")));
        Assert.Equal(12, join.MatchId);
        Assert.Equal("secret", join.Password);
    }
}
