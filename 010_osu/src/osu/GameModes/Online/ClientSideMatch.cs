/*
 * Holds the client's copy of one multiplayer match. It extends bMatch with UserSlots, which runs
 * parallel to the slot arrays and gives each slot a resolved User object, or null when the slot is
 * empty. It can be built from explicit settings, from a server-side match object, or from a stream
 * that bMatch reads. Only the last two fill UserSlots, looking each slot's id up in a local user
 * list.
 */
using System;
using System.IO;
using osu.Online;
using osu.Online.Drawable;
using osu_common;
using osu_common.Bancho.Enums;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Online
{
    public class ClientSideMatch : bMatch
    {
        /// <summary>
        /// Index i holds the user sitting in slot i, matching slotId[i]. It is null for an empty
        /// slot and for any slot a constructor did not resolve.
        /// </summary>
        public User[] UserSlots = new User[MAX_PLAYERS];

        /// <summary>
        /// The slots that are not locked: the most players the match can hold.
        /// </summary>
        public int slotOpenCount => Array.FindAll(slotStatus, s => (s & SlotStatus.Locked) == 0).Length;

        /// <summary>
        /// Nothing is looked up here, so UserSlots stays all null and specialModes and Seed stay 0.
        /// </summary>
        internal ClientSideMatch(MatchTypes matchType, MatchScoringTypes matchScoringType, MatchTeamTypes matchTeamType, PlayModes playMode,
            string gameName, string gamePassword, int initialSlotCount, string beatmapName, string beatmapChecksum, int beatmapId, Mods activeMods, int hostId)
            : base(matchType, matchScoringType, matchTeamType, playMode, gameName, gamePassword, initialSlotCount, beatmapName, beatmapChecksum, beatmapId, activeMods, hostId)
        { }

        public int specialModes;
        public int Seed;

        /// <summary>
        /// A match as the multiplayer server sends it; its players are looked up in the user list.
        /// </summary>
        internal ClientSideMatch(Zallevan.Multiplayer.Common.Data.Match match)
            : base(MatchTypes.Standard, match.ScoringType, match.TeamType, match.PlayMode, match.GameName, match.Password, MAX_PLAYERS,
                match.BeatmapName, match.BeatmapChecksum, match.BeatmapId, match.ActiveMods, match.HostId)
        {
            // The base constructor takes settings only. Id, progress flag, special mode, seed and
            // the per-slot arrays are then copied by hand.
            matchId = match.MatchId;
            inProgress = match.InProgress;
            specialModes = match.SpecialMode;
            Seed = match.Seed;
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                slotStatus[i] = match.SlotStatus[i];
                slotTeam[i] = match.SlotTeam[i];
                slotId[i] = match.SlotId[i];
                // An id of zero or below counts as an empty slot here and maps to null without a
                // lookup.
                UserSlots[i] = slotId[i] > 0 ? UsersManager.GetUserById(slotId[i], false) : null;
            }
        }

        /// <summary>
        /// The slot of the user, or -1 when the user is not in the match.
        /// </summary>
        internal int findPlayerFromId(int userId) => Array.IndexOf(slotId, userId);

        /// <summary>
        /// bMatch fills slotId from the stream first, so the loop below can resolve each occupied
        /// slot.
        /// </summary>
        internal ClientSideMatch(Stream s) : base(s)
        {

            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                // In this constructor, -1 marks an empty slot, unlike the server constructor's
                // check of greater than zero.
                if (slotId[i] != -1)
                {
                    User m = BanchoClient.GetUserById(slotId[i]);
                    if (m != null)
                        UserSlots[i] = m;
                    else
                    {
                        // A missing user leaves that entry null, reports the error and
                        // disconnects. The loop still continues over the remaining slots.
                        BanchoClient.HandleException(new Exception(@"serious error - user not found in local user list: " + slotId[i]), @"clientsidematch");
                        BanchoClient.Disconnect(true);
                    }
                }
                else UserSlots[i] = null;
            }
        }
    }
}
