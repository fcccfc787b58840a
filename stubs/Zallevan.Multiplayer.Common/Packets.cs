// Stand-in for the Zallevan multiplayer packet library: the packets, by namespace. Client* go to the server,
// Server* come from it; AbortMatch goes both ways.
using MessagePack;
using Zallevan.Multiplayer.Common.Data;

namespace Zallevan.Multiplayer.Common.Packets.Handshake
{
    [MessagePackObject(true)]
    public class ServerHello : IPacket
    {
        public string ServerName { get; set; }
        public int Revision { get; set; }
        public string TitleImage { get; set; }
        public string TitleLinkUrl { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientHello : IPacket
    {
        public string ClientName { get; set; }
        public string Username { get; set; }
        public int UserId { get; set; }
        public string AvatarUrl { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientPing : IPacket
    {
    }
}

namespace Zallevan.Multiplayer.Common.Packets.Presence
{
    [MessagePackObject(true)]
    public class ServerNewPlayer : IPacket
    {
        public PlayerInfo Player { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerRemovePlayer : IPacket
    {
        public int UserId { get; set; }
    }
}

namespace Zallevan.Multiplayer.Common.Packets.Lobby
{
    [MessagePackObject(true)]
    public class ClientRequestMatchList : IPacket
    {
    }

    [MessagePackObject(true)]
    public class ClientCreateMatch : IPacket
    {
        public Match Match { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientJoinMatch : IPacket
    {
        public int MatchId { get; set; }
        public string Password { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientLeaveMatch : IPacket
    {
    }

    [MessagePackObject(true)]
    public class ServerNewMatch : IPacket
    {
        public Match Match { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerUpdateMatch : IPacket
    {
        public Match Match { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerRemoveMatch : IPacket
    {
        public int MatchId { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerMatchJoinSuccess : IPacket
    {
        public Match Match { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerMatchJoinFail : IPacket
    {
    }
}

namespace Zallevan.Multiplayer.Common.Packets.Multiplayer
{
    [MessagePackObject(true)]
    public class ClientUpdateMatch : IPacket
    {
    }

    [MessagePackObject(true)]
    public class ClientMatchGameplayState : IPacket
    {
    }

    [MessagePackObject(true)]
    public class ClientMatchReadyness : IPacket
    {
        public bool IsReady { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientStartMatch : IPacket
    {
    }

    [MessagePackObject(true)]
    public class ServerStartMatch : IPacket
    {
    }

    [MessagePackObject(true)]
    public class ServerAllPlayersMatchStatus : IPacket
    {
        public bool AllPlayersLoaded { get; set; }
        public bool AllPlayersCompleted { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientScoreFrame : IPacket
    {
        public ScoreFrame ScoreFrame { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerScoreFrame : IPacket
    {
        public int UserId { get; set; }
        public ScoreFrame ScoreFrame { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerPlayerFail : IPacket
    {
        public int UserId { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerPlayerSkip : IPacket
    {
        public int UserId { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerSkipMatch : IPacket
    {
    }

    [MessagePackObject(true)]
    public class AbortMatch : IPacket
    {
    }

    [MessagePackObject(true)]
    public class ClientAudioPosition : IPacket
    {
        public int Time { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerSyncAudio : IPacket
    {
        public int Time { get; set; }
    }

    /// <summary>Rings the bell of a user, or of everyone in the sender's match when UserId is null.</summary>
    [MessagePackObject(true)]
    public class ClientOhWaiterWhereIsMyGoddamnFood : IPacket
    {
        public int? UserId { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerYourGoddamnFood : IPacket
    {
        public int? SenderId { get; set; }
        public bool Flip { get; set; }
        public ulong RingCount { get; set; }
    }
}

namespace Zallevan.Multiplayer.Common.Packets.Cursor
{
    public enum SharedPositionType : byte
    {
        Move,
        Position = Move,
        Miss
    }

    /// <summary>A record: a position equal to the last one sent is not sent again.</summary>
    [MessagePackObject(true)]
    public record ClientSharedPosition : IPacket
    {
        public short X { get; set; }
        public short Y { get; set; }
        public SharedPositionType Type { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerSharedPosition : IPacket
    {
        public int UserId { get; set; }
        public short X { get; set; }
        public short Y { get; set; }
        public SharedPositionType Type { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientCursorTexture : IPacket
    {
        public byte[] Cursor1 { get; set; }
        public byte[] Cursor2 { get; set; }
        public float Cursor1DpiScale { get; set; }
        public float Cursor2DpiScale { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerCursorTexture : IPacket
    {
        public int UserId { get; set; }
        public byte[] Cursor1 { get; set; }
        public byte[] Cursor2 { get; set; }
        public float Cursor1DpiScale { get; set; }
        public float Cursor2DpiScale { get; set; }
    }
}

namespace Zallevan.Multiplayer.Common.Packets.Share
{
    /// <summary>Asks the user for their current skin.</summary>
    [MessagePackObject(true)]
    public class ClientShareCurrentSkinRequest : IPacket
    {
        public int UserId { get; set; }
    }

    /// <summary>UserId is the user who asks.</summary>
    [MessagePackObject(true)]
    public class ServerShareCurrentSkinRequest : IPacket
    {
        public int UserId { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientShareBeatmapRequest : IPacket
    {
        public int UserId { get; set; }
        public int? BeatmapId { get; set; }
        public string BeatmapHash { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerShareBeatmapRequest : IPacket
    {
        public int UserId { get; set; }
        public int? BeatmapId { get; set; }
        public string BeatmapHash { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientSharePackageUpload : IPacket
    {
        public int UserId { get; set; }
        public PackageType PackageType { get; set; }
        public byte[] PackageData { get; set; }
        public string Name { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerSharePackage : IPacket
    {
        public PackageType PackageType { get; set; }
        public byte[] PackageData { get; set; }
        public string Name { get; set; }
    }

    [MessagePackObject(true)]
    public class ClientShareFail : IPacket
    {
        public int UserId { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerShareFail : IPacket
    {
    }
}

namespace Zallevan.Multiplayer.Common.Packets.Chat
{
    [MessagePackObject(true)]
    public class ClientSendMessage : IPacket
    {
        public ChannelMessage Message { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerChannelMessage : IPacket
    {
        public int SenderId { get; set; }
        public ChannelMessage Message { get; set; }
    }

    [MessagePackObject(true)]
    public class ServerChannelListing : IPacket
    {
        public Channel[] Channels { get; set; }
    }
}
