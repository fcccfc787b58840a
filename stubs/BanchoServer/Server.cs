// Stand-in for the bancho server: accounts (a name's first login sets its password), presence,
// chat relay, spectating and multiplayer matches, speaking the client's packet format.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using osu_common;
using osu_common.Bancho;
using osu_common.Bancho.Enums;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using osu_common.Helpers;

namespace BanchoServer
{
    public class Server
    {
        /// <summary>
        /// A play's replay lines go to the channel of this name; they reach those who watch the sender.
        /// </summary>
        private const string SPECTATOR_CHANNEL = "#spectator";

        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, int> userIds = new Dictionary<string, int>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly List<bMatch> matches = new List<bMatch>();
        private int nextMatchId = 1;

        /// <summary>
        /// Checks the name and password hash; answers the new session, or null after refusing it.
        /// </summary>
        public Session Login(string name, string passwordHash, System.Action<byte[]> send, System.Action close)
        {
            lock (sessions)
            {
                if (passwords.TryGetValue(name, out string known) && known != passwordHash)
                {
                    send(packet(RequestType.Bancho_LoginReply, new bInt(-1)));
                    close();
                    return null;
                }

                passwords[name] = passwordHash;
                if (!userIds.TryGetValue(name, out int id))
                    userIds[name] = id = userIds.Count + 2;

                Session session = new Session { UserId = id, Name = name, Send = send, Close = close };
                session.Channels.Add("#osu");
                sessions.Add(session);

                send(packet(RequestType.Bancho_LoginReply, new bInt(id)));
                send(packet(RequestType.Bancho_LoginPermissions, new bInt((int)Permissions.Normal)));
                send(packet(RequestType.Bancho_ChannelJoinSuccess, new bString("#osu")));

                foreach (Session other in sessions)
                {
                    send(packet(RequestType.Bancho_UserPresence, presence(other)));
                    send(packet(RequestType.Bancho_HandleOsuUpdate, stats(other)));
                    if (other != session)
                    {
                        other.Send(packet(RequestType.Bancho_UserPresence, presence(session)));
                        other.Send(packet(RequestType.Bancho_HandleOsuUpdate, stats(session)));
                    }
                }

                return session;
            }
        }

        public void Logout(Session session)
        {
            lock (sessions)
            {
                if (!sessions.Remove(session))
                    return;

                partMatch(session);
                stopSpectating(session);
                broadcast(sessions, RequestType.Bancho_HandleUserQuit, new bInt(session.UserId));
            }
        }

        /// <summary>
        /// Reads one packet of the session's client and acts on it.
        /// </summary>
        public void HandlePacket(Session session, SerializationReader input)
        {
            RequestType type = (RequestType)input.ReadUInt16();
            bool compressed = input.ReadBoolean();
            byte[] data = input.ReadBytes(input.ReadInt32());
            if (compressed)
            {
                MemoryStream inflated = new MemoryStream();
                using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                    gzip.CopyTo(inflated);
                data = inflated.ToArray();
            }

            SerializationReader sr = new SerializationReader(new MemoryStream(data));
            lock (sessions)
            {
                switch (type)
                {
                    case RequestType.Osu_Exit:
                        session.Close();
                        break;
                    case RequestType.Osu_SendUserStatus:
                        session.Status = new bStatusUpdate(sr);
                        broadcast(sessions, RequestType.Bancho_HandleOsuUpdate, stats(session));
                        break;
                    case RequestType.Osu_RequestStatusUpdate:
                        session.Send(packet(RequestType.Bancho_HandleOsuUpdate, stats(session)));
                        break;
                    case RequestType.Osu_UserPresenceRequest:
                        Session wanted = find(new bInt(sr).number);
                        if (wanted != null)
                            session.Send(packet(RequestType.Bancho_UserPresence, presence(wanted)));
                        break;
                    case RequestType.Osu_ChannelJoin:
                        string channel = new bString(sr).text;
                        session.Channels.Add(channel);
                        session.Send(packet(RequestType.Bancho_ChannelJoinSuccess, new bString(channel)));
                        break;
                    case RequestType.Osu_SendIrcMessage:
                        bMessage message = new bMessage(sr) { sender = session.Name };
                        if (message.target == SPECTATOR_CHANNEL)
                            broadcast(sessions.Where(s => s.Spectating == session), RequestType.Bancho_SendMessage, message);
                        else
                            broadcast(sessions.Where(s => s != session && s.Channels.Contains(message.target)), RequestType.Bancho_SendMessage, message);
                        break;
                    case RequestType.Osu_SendIrcMessagePrivate:
                        bMessage privateMessage = new bMessage(sr) { sender = session.Name };
                        broadcast(sessions.Where(s => s.Name == privateMessage.target), RequestType.Bancho_SendMessage, privateMessage);
                        break;
                    case RequestType.Osu_StartSpectating:
                        stopSpectating(session);
                        session.Spectating = find(new bInt(sr).number);
                        session.Spectating?.Send(packet(RequestType.Bancho_SpectatorJoined, new bInt(session.UserId)));
                        break;
                    case RequestType.Osu_StopSpectating:
                        stopSpectating(session);
                        break;
                    case RequestType.Osu_SpectateFrames:
                        broadcast(sessions.Where(s => s.Spectating == session), RequestType.Bancho_SpectateFrames, new bScoreFrame(sr));
                        break;
                    case RequestType.Osu_LobbyJoin:
                        session.InLobby = true;
                        foreach (bMatch match in matches)
                            session.Send(packet(RequestType.Bancho_MatchNew, match));
                        break;
                    case RequestType.Osu_LobbyPart:
                        session.InLobby = false;
                        break;
                    case RequestType.Osu_MatchCreate:
                        bMatch created = new bMatch(sr) { matchId = nextMatchId++, hostId = session.UserId };
                        matches.Add(created);
                        joinMatch(session, created);
                        break;
                    case RequestType.Osu_MatchJoin:
                        bMatchJoin join = new bMatchJoin(sr);
                        bMatch joining = matches.Find(m => m.matchId == join.MatchId);
                        if (joining == null || (!string.IsNullOrEmpty(joining.gamePassword) && joining.gamePassword != join.Password) || !joinMatch(session, joining))
                            session.Send(packet(RequestType.Bancho_MatchJoinFail, null));
                        break;
                    case RequestType.Osu_MatchPart:
                        partMatch(session);
                        break;
                }
            }
        }

        private Session find(int userId) => sessions.Find(s => s.UserId == userId);

        private bool joinMatch(Session session, bMatch match)
        {
            int slot = System.Array.FindIndex(match.slotStatus, s => s == SlotStatus.Open);
            if (slot < 0)
                return false;

            partMatch(session);
            match.slotStatus[slot] = SlotStatus.NotReady;
            match.slotId[slot] = session.UserId;
            session.Match = match;

            session.Send(packet(RequestType.Bancho_MatchJoinSuccess, match));
            matchChanged(match, RequestType.Bancho_MatchUpdate);
            return true;
        }

        private void partMatch(Session session)
        {
            bMatch match = session.Match;
            if (match == null)
                return;

            session.Match = null;
            int slot = System.Array.IndexOf(match.slotId, session.UserId);
            match.slotStatus[slot] = SlotStatus.Open;
            match.slotId[slot] = -1;

            if (match.slotUsedCount == 0)
            {
                matches.Remove(match);
                broadcast(sessions.Where(s => s.InLobby), RequestType.Bancho_MatchDisband, new bInt(match.matchId));
                return;
            }

            if (match.hostId == session.UserId)
                match.hostId = match.slotId.First(id => id >= 0);
            matchChanged(match, RequestType.Bancho_MatchUpdate);
        }

        /// <summary>
        /// Shows a match's new state to the lobby and to its players.
        /// </summary>
        private void matchChanged(bMatch match, RequestType type)
        {
            broadcast(sessions.Where(s => s.InLobby || s.Match == match), type, match);
        }

        private void stopSpectating(Session session)
        {
            session.Spectating?.Send(packet(RequestType.Bancho_SpectatorLeft, new bInt(session.UserId)));
            session.Spectating = null;
        }

        private static bUserPresence presence(Session s) => new bUserPresence { userId = s.UserId, username = s.Name, permission = Permissions.Normal };

        private static bUserStats stats(Session s) => new bUserStats { userId = s.UserId, status = s.Status };

        private static void broadcast(IEnumerable<Session> to, RequestType type, bSerializable obj)
        {
            byte[] data = packet(type, obj);
            foreach (Session s in to.ToList())
                s.Send(data);
        }

        /// <summary>
        /// Type, compression flag (the stand-in never compresses), payload length and payload.
        /// </summary>
        private static byte[] packet(RequestType type, bSerializable obj)
        {
            MemoryStream payload = new MemoryStream();
            obj?.WriteToStream(new SerializationWriter(payload));

            MemoryStream ms = new MemoryStream();
            SerializationWriter sw = new SerializationWriter(ms);
            sw.Write((ushort)type);
            sw.Write(false);
            sw.Write((int)payload.Length);
            sw.Write(payload.ToArray());
            return ms.ToArray();
        }
    }
}
