// Stand-in for the Zallevan multiplayer server: players, matches and relaying between the clients.
using System;
using System.Collections.Generic;
using System.Linq;
using osu_common.Bancho.Enums;
using Zallevan.Multiplayer.Common;
using Zallevan.Multiplayer.Common.Data;
using Zallevan.Multiplayer.Common.Packets.Chat;
using Zallevan.Multiplayer.Common.Packets.Cursor;
using Zallevan.Multiplayer.Common.Packets.Handshake;
using Zallevan.Multiplayer.Common.Packets.Lobby;
using Zallevan.Multiplayer.Common.Packets.Multiplayer;
using Zallevan.Multiplayer.Common.Packets.Presence;
using Zallevan.Multiplayer.Common.Packets.Share;

namespace ZallevanServer
{
    public class Server
    {
        private class Client
        {
            public Action<IPacket> Send;
            public PlayerInfo Player;
            public Match Match;
            public ulong Rings;
            public bool Flip;
        }

        private readonly object sync = new object();
        private readonly Dictionary<string, Client> clients = new Dictionary<string, Client>();
        private readonly Dictionary<int, Match> matches = new Dictionary<int, Match>();
        private readonly Channel[] channels = { new Channel { Name = "#osu", Description = "Main channel" }, new Channel { Name = "#lobby", Description = "Multiplayer" } };
        private int nextMatchId = 1;

        /// <summary>
        /// A new connection gets the channels, then the server's hello.
        /// </summary>
        public void Open(string id, Action<IPacket> send)
        {
            lock (sync)
            {
                clients[id] = new Client { Send = send };
                send(new ServerChannelListing { Channels = channels });
                send(new ServerHello { ServerName = "Zallevan stand-in", Revision = 1 });
            }
        }

        public void Close(string id)
        {
            lock (sync)
            {
                if (!clients.TryGetValue(id, out Client client))
                    return;
                clients.Remove(id);
                leave(client);
                if (client.Player != null)
                    toOthers(client, new ServerRemovePlayer { UserId = client.Player.UserId });
            }
        }

        public void Handle(string id, IPacket packet)
        {
            lock (sync)
            {
                if (!clients.TryGetValue(id, out Client client))
                    return;
                if (packet is ClientHello hello)
                {
                    client.Player = new PlayerInfo { UserId = hello.UserId, Username = hello.Username, AvatarUrl = hello.AvatarUrl, ClientName = hello.ClientName };
                    foreach (Client other in others(client))
                        client.Send(new ServerNewPlayer { Player = other.Player });
                    toOthers(client, new ServerNewPlayer { Player = client.Player });
                    return;
                }

                if (client.Player != null)
                    handle(client, client.Player.UserId, packet);
            }
        }

        private void handle(Client client, int userId, IPacket packet)
        {
            Match match = client.Match;
            switch (packet)
            {
                case ClientRequestMatchList _:
                    foreach (Match m in matches.Values)
                        client.Send(new ServerNewMatch { Match = m });
                    break;
                case ClientCreateMatch create:
                    leave(client);
                    match = create.Match;
                    match.MatchId = nextMatchId++;
                    match.HostId = userId;
                    for (int i = 0; i < Match.MAX_PLAYERS; i++)
                    {
                        match.SlotStatus[i] = SlotStatus.Open;
                        match.SlotId[i] = -1;
                    }
                    matches[match.MatchId] = match;
                    join(client, match);
                    toOthers(client, new ServerNewMatch { Match = match });
                    break;
                case ClientJoinMatch joinMatch:
                    if (!matches.TryGetValue(joinMatch.MatchId, out Match wanted) || (wanted.Password ?? "") != (joinMatch.Password ?? "")
                        || Array.IndexOf(wanted.SlotStatus, SlotStatus.Open) < 0)
                    {
                        client.Send(new ServerMatchJoinFail());
                        break;
                    }
                    leave(client);
                    join(client, wanted);
                    toAll(new ServerUpdateMatch { Match = wanted });
                    break;
                case ClientLeaveMatch _:
                    leave(client);
                    break;
                case ClientMatchReadyness ready when match != null:
                    match.SlotStatus[Array.IndexOf(match.SlotId, userId)] = ready.IsReady ? SlotStatus.Ready : SlotStatus.NotReady;
                    toAll(new ServerUpdateMatch { Match = match });
                    break;
                case ClientStartMatch _ when match != null && match.HostId == userId:
                    match.InProgress = true;
                    for (int i = 0; i < Match.MAX_PLAYERS; i++)
                        if ((match.SlotStatus[i] & SlotStatus.HasPlayer) > 0)
                            match.SlotStatus[i] = SlotStatus.Playing;
                    toMatch(match, null, new ServerStartMatch());
                    toAll(new ServerUpdateMatch { Match = match });
                    break;
                case AbortMatch _ when match != null && match.HostId == userId:
                    match.InProgress = false;
                    for (int i = 0; i < Match.MAX_PLAYERS; i++)
                        if ((match.SlotStatus[i] & SlotStatus.HasPlayer) > 0)
                            match.SlotStatus[i] = SlotStatus.NotReady;
                    toMatch(match, null, new AbortMatch());
                    toAll(new ServerUpdateMatch { Match = match });
                    break;
                case ClientScoreFrame frame when match != null:
                    toMatch(match, client, new ServerScoreFrame { UserId = userId, ScoreFrame = frame.ScoreFrame });
                    break;
                case ClientAudioPosition audio when match != null:
                    toMatch(match, client, new ServerSyncAudio { Time = audio.Time });
                    break;
                case ClientSharedPosition position:
                    toOthers(client, new ServerSharedPosition { UserId = userId, X = position.X, Y = position.Y, Type = position.Type });
                    break;
                case ClientCursorTexture texture:
                    toOthers(client, new ServerCursorTexture
                    {
                        UserId = userId, Cursor1 = texture.Cursor1, Cursor2 = texture.Cursor2,
                        Cursor1DpiScale = texture.Cursor1DpiScale, Cursor2DpiScale = texture.Cursor2DpiScale
                    });
                    break;
                case ClientOhWaiterWhereIsMyGoddamnFood bell:
                    IEnumerable<Client> rung = bell.UserId.HasValue ? byId(bell.UserId.Value) : match == null ? Enumerable.Empty<Client>() : others(client).Where(c => c.Match == match);
                    foreach (Client target in rung.ToList())
                    {
                        target.Flip = !target.Flip;
                        target.Send(new ServerYourGoddamnFood { SenderId = userId, Flip = target.Flip, RingCount = ++target.Rings });
                    }
                    break;
                case ClientShareCurrentSkinRequest skin:
                    to(skin.UserId, new ServerShareCurrentSkinRequest { UserId = userId });
                    break;
                case ClientShareBeatmapRequest beatmap:
                    to(beatmap.UserId, new ServerShareBeatmapRequest { UserId = userId, BeatmapId = beatmap.BeatmapId, BeatmapHash = beatmap.BeatmapHash });
                    break;
                case ClientSharePackageUpload upload:
                    to(upload.UserId, new ServerSharePackage { PackageType = upload.PackageType, PackageData = upload.PackageData, Name = upload.Name });
                    break;
                case ClientShareFail fail:
                    to(fail.UserId, new ServerShareFail());
                    break;
                case ClientSendMessage message:
                    // A channel's line goes to everyone else; a private one, addressed by name, to that user.
                    ServerChannelMessage line = new ServerChannelMessage { SenderId = userId, Message = message.Message };
                    if (message.Message.ChannelName.StartsWith("#"))
                        toOthers(client, line);
                    else
                        foreach (Client target in others(client).Where(c => c.Player.Username == message.Message.ChannelName).ToList())
                            target.Send(line);
                    break;
            }
        }

        private void join(Client client, Match match)
        {
            int slot = Array.IndexOf(match.SlotStatus, SlotStatus.Open);
            match.SlotStatus[slot] = SlotStatus.NotReady;
            match.SlotId[slot] = client.Player.UserId;
            client.Match = match;
            client.Send(new ServerMatchJoinSuccess { Match = match });
        }

        /// <summary>
        /// Frees the client's slot; an empty match is removed, else the host passes to the first player left.
        /// </summary>
        private void leave(Client client)
        {
            Match match = client.Match;
            if (match == null)
                return;
            client.Match = null;
            int slot = Array.IndexOf(match.SlotId, client.Player.UserId);
            match.SlotStatus[slot] = SlotStatus.Open;
            match.SlotId[slot] = -1;
            int first = Array.FindIndex(match.SlotId, id => id != -1);
            if (first < 0)
            {
                matches.Remove(match.MatchId);
                toAll(new ServerRemoveMatch { MatchId = match.MatchId });
                return;
            }
            if (match.HostId == client.Player.UserId)
                match.HostId = match.SlotId[first];
            toAll(new ServerUpdateMatch { Match = match });
        }

        private IEnumerable<Client> others(Client client) => clients.Values.Where(c => c != client && c.Player != null);

        private IEnumerable<Client> byId(int userId) => clients.Values.Where(c => c.Player != null && c.Player.UserId == userId);

        private void to(int userId, IPacket packet)
        {
            foreach (Client c in byId(userId).ToList())
                c.Send(packet);
        }

        private void toOthers(Client client, IPacket packet)
        {
            foreach (Client c in others(client).ToList())
                c.Send(packet);
        }

        private void toAll(IPacket packet)
        {
            foreach (Client c in clients.Values.Where(c => c.Player != null).ToList())
                c.Send(packet);
        }

        private void toMatch(Match match, Client except, IPacket packet)
        {
            foreach (Client c in clients.Values.Where(c => c.Match == match && c != except).ToList())
                c.Send(packet);
        }
    }
}
