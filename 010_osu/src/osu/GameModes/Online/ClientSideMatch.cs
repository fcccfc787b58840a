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
        public new User[] UserSlots = new User[8];

        /// <summary>
        /// The slots that are not locked: the most players the match can hold.
        /// </summary>
        public int slotOpenCount => Array.FindAll(slotStatus, s => (s & SlotStatus.Locked) == 0).Length;

        internal ClientSideMatch(MatchTypes matchType, MatchScoringTypes matchScoringType, MatchTeamTypes matchTeamType, PlayModes playMode,
            string gameName, string gamePassword, int initialSlotCount, string beatmapName, string beatmapChecksum, int beatmapId, Mods activeMods, int hostId)
            : base(matchType, matchScoringType, matchTeamType, playMode, gameName, gamePassword, initialSlotCount, beatmapName, beatmapChecksum, beatmapId, activeMods, hostId)
        { }

        internal ClientSideMatch(Stream s) : base(s)
        {

            for (int i = 0; i < 8; i++)
            {
                if (slotId[i] != -1)
                {
                    User m = BanchoClient.GetUserById(slotId[i]);
                    if (m != null)
                        UserSlots[i] = m;
                    else
                    {
                        BanchoClient.HandleException(new Exception(@"serious error - user not found in local user list: " + slotId[i]), @"clientsidematch");
                        BanchoClient.Disconnect(true);
                    }
                }
                else UserSlots[i] = null;
            }
        }
    }
}
