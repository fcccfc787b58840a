// Stand-in for the Zallevan multiplayer packet library: every packet is one MessagePack union value of IPacket,
// sent as one binary WebSocket frame. The keys are this stand-in's own; its server (stubs/ZallevanServer) uses the same.
using MessagePack;
using Zallevan.Multiplayer.Common.Packets.Chat;
using Zallevan.Multiplayer.Common.Packets.Cursor;
using Zallevan.Multiplayer.Common.Packets.Handshake;
using Zallevan.Multiplayer.Common.Packets.Lobby;
using Zallevan.Multiplayer.Common.Packets.Multiplayer;
using Zallevan.Multiplayer.Common.Packets.Presence;
using Zallevan.Multiplayer.Common.Packets.Share;

namespace Zallevan.Multiplayer.Common
{
    [Union(0, typeof(ServerHello))]
    [Union(1, typeof(ClientHello))]
    [Union(2, typeof(ClientPing))]
    [Union(3, typeof(ServerNewPlayer))]
    [Union(4, typeof(ServerRemovePlayer))]
    [Union(5, typeof(ClientRequestMatchList))]
    [Union(6, typeof(ClientCreateMatch))]
    [Union(7, typeof(ClientJoinMatch))]
    [Union(8, typeof(ClientLeaveMatch))]
    [Union(9, typeof(ServerNewMatch))]
    [Union(10, typeof(ServerUpdateMatch))]
    [Union(11, typeof(ServerRemoveMatch))]
    [Union(12, typeof(ServerMatchJoinSuccess))]
    [Union(13, typeof(ServerMatchJoinFail))]
    [Union(14, typeof(ClientUpdateMatch))]
    [Union(15, typeof(ClientMatchGameplayState))]
    [Union(16, typeof(ClientMatchReadyness))]
    [Union(17, typeof(ClientStartMatch))]
    [Union(18, typeof(ServerStartMatch))]
    [Union(19, typeof(ServerAllPlayersMatchStatus))]
    [Union(20, typeof(ClientScoreFrame))]
    [Union(21, typeof(ServerScoreFrame))]
    [Union(22, typeof(ServerPlayerFail))]
    [Union(23, typeof(ServerPlayerSkip))]
    [Union(24, typeof(ServerSkipMatch))]
    [Union(25, typeof(AbortMatch))]
    [Union(26, typeof(ClientAudioPosition))]
    [Union(27, typeof(ServerSyncAudio))]
    [Union(28, typeof(ClientOhWaiterWhereIsMyGoddamnFood))]
    [Union(29, typeof(ServerYourGoddamnFood))]
    [Union(30, typeof(ClientSharedPosition))]
    [Union(31, typeof(ServerSharedPosition))]
    [Union(32, typeof(ClientCursorTexture))]
    [Union(33, typeof(ServerCursorTexture))]
    [Union(34, typeof(ClientShareCurrentSkinRequest))]
    [Union(35, typeof(ServerShareCurrentSkinRequest))]
    [Union(36, typeof(ClientShareBeatmapRequest))]
    [Union(37, typeof(ServerShareBeatmapRequest))]
    [Union(38, typeof(ClientSharePackageUpload))]
    [Union(39, typeof(ServerSharePackage))]
    [Union(40, typeof(ClientShareFail))]
    [Union(41, typeof(ServerShareFail))]
    [Union(42, typeof(ClientSendMessage))]
    [Union(43, typeof(ServerChannelMessage))]
    [Union(44, typeof(ServerChannelListing))]
    public interface IPacket
    {
    }
}
