using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Notifications;
using osu.Online;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;

namespace osu.GameModes.Online
{
    /// <summary>
    /// The multiplayer lobby: the matches the server lists, and creating, joining and leaving one.
    /// </summary>
    internal partial class Lobby
    {
        internal static LobbyStatus Status = LobbyStatus.Off;
        internal static readonly List<ClientSideMatch> Matches = new List<ClientSideMatch>();

        /// <summary>
        /// Enters the lobby; the server then lists its matches.
        /// </summary>
        internal static void JoinLobby()
        {
            Status = LobbyStatus.Idle;
            BanchoClient.SendRequest(RequestType.Osu_LobbyJoin, null);
        }

        internal static void PartLobby()
        {
            Status = LobbyStatus.Off;
            lock (Matches)
                Matches.Clear();
            BanchoClient.SendRequest(RequestType.Osu_LobbyPart, null);
        }

        internal static void CreateMatch(ClientSideMatch match)
        {
            BanchoClient.SendRequest(RequestType.Osu_MatchCreate, match);
        }

        internal static void JoinMatch(int matchId, string password)
        {
            BanchoClient.SendRequest(RequestType.Osu_MatchJoin, new bMatchJoin(matchId, password));
        }

        internal static void LeaveMatch()
        {
            if (MatchSetup.Match == null)
                return;

            MatchSetup.Match = null;
            Status = LobbyStatus.Idle;
            BanchoClient.SendRequest(RequestType.Osu_MatchPart, null);
            BanchoClient.UpdateStatus();
        }

        internal static void HandleMatchUpdate(ClientSideMatch match)
        {
            lock (Matches)
            {
                Matches.RemoveAll(m => m.matchId == match.matchId);
                Matches.Add(match);
            }

            if (MatchSetup.Match?.matchId == match.matchId)
                MatchSetup.Match = match;
        }

        internal static void HandleMatchDisband(int matchId)
        {
            lock (Matches)
                Matches.RemoveAll(m => m.matchId == matchId);

            if (MatchSetup.Match?.matchId == matchId)
            {
                MatchSetup.Match = null;
                Status = LobbyStatus.Idle;
            }
        }

        internal static void HandleJoinSuccess(ClientSideMatch match)
        {
            MatchSetup.Match = match;
            Status = LobbyStatus.Setup;
            HandleMatchUpdate(match);
            BanchoClient.UpdateStatus(osu_common.bStatus.Multiplayer);
        }

        internal static void HandleJoinFail()
        {
            GameBase.Scheduler.Add(() => NotificationManager.ShowMessage("Couldn't join this match.", Color.OrangeRed, 3000));
        }

        internal static void Reset()
        {
            MatchSetup.Match = null;
            Status = LobbyStatus.Off;
            lock (Matches)
                Matches.Clear();
        }
    }
}
