// Stand-in for the Zallevan multiplayer packet library: the objects the packets carry.
using MessagePack;
using osu_common;
using osu_common.Bancho.Enums;

namespace Zallevan.Multiplayer.Common.Data
{
    public enum PackageType
    {
        Beatmap,
        Skin
    }

    [MessagePackObject(true)]
    public class Match
    {
        public const int MAX_PLAYERS = 8;

        public int MatchId { get; set; }
        public bool InProgress { get; set; }
        public string Password { get; set; }
        public MatchScoringTypes ScoringType { get; set; }
        public MatchTeamTypes TeamType { get; set; }
        public PlayModes PlayMode { get; set; }
        public string GameName { get; set; }
        public string BeatmapName { get; set; }
        public string BeatmapChecksum { get; set; }
        public int BeatmapId { get; set; }
        public Mods ActiveMods { get; set; }
        public int HostId { get; set; }
        public int SpecialMode { get; set; }
        public int Seed { get; set; }
        public SlotStatus[] SlotStatus { get; set; } = new SlotStatus[MAX_PLAYERS];
        public SlotTeams[] SlotTeam { get; set; } = new SlotTeams[MAX_PLAYERS];
        public int[] SlotId { get; set; } = new int[MAX_PLAYERS];
    }

    [MessagePackObject(true)]
    public class ScoreFrame
    {
        public ushort Count300 { get; set; }
        public ushort Count100 { get; set; }
        public ushort Count50 { get; set; }
        public ushort CountGeki { get; set; }
        public ushort CountKatu { get; set; }
        public ushort CountMiss { get; set; }
        public int TotalScore { get; set; }
        public ushort CurrentCombo { get; set; }
        public ushort MaxCombo { get; set; }
        public byte CurrentHp { get; set; }
        public bool Pass { get; set; }
        public bool Perfect { get; set; }
        public int Time { get; set; }
        public byte TagByte { get; set; }
        public bool UsingScoreV2 { get; set; }
        public double ComboPortion { get; set; }
        public double BonusPortion { get; set; }
    }

    [MessagePackObject(true)]
    public class PlayerInfo
    {
        public int UserId { get; set; }
        public string Username { get; set; }
        public string AvatarUrl { get; set; }
        public string ClientName { get; set; }
    }

    [MessagePackObject(true)]
    public class ChannelMessage
    {
        public string ChannelName { get; set; }
        public string Content { get; set; }
        public bool IsAction { get; set; }
    }

    [MessagePackObject(true)]
    public class Channel
    {
        public string Icon { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int UserCount { get; set; }
    }
}
