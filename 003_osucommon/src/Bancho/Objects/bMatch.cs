using System.IO;
using osu_common.Bancho.Enums;
using osu_common.Helpers;

namespace osu_common.Bancho.Objects
{
    /// <summary>
    /// A multiplayer match: its settings, the beatmap and the eight slots with their players.
    /// </summary>
    public class bMatch : bSerializable
    {
        public const int MAX_PLAYERS = 8;

        public int matchId;
        public bool inProgress;
        public MatchTypes matchType;
        public Mods activeMods;
        public string gameName;
        public string gamePassword;
        public string beatmapName;
        public int beatmapId;
        public string beatmapChecksum;
        public SlotStatus[] slotStatus = new SlotStatus[MAX_PLAYERS];
        public SlotTeams[] slotTeam = new SlotTeams[MAX_PLAYERS];
        public int[] slotId = new int[MAX_PLAYERS];
        public int hostId;
        public PlayModes playMode;
        public MatchScoringTypes matchScoringType;
        public MatchTeamTypes matchTeamType;

        public bMatch(MatchTypes matchType, MatchScoringTypes matchScoringType, MatchTeamTypes matchTeamType, PlayModes playMode,
            string gameName, string gamePassword, int initialSlotCount, string beatmapName, string beatmapChecksum, int beatmapId, Mods activeMods, int hostId)
        {
            this.matchType = matchType;
            this.matchScoringType = matchScoringType;
            this.matchTeamType = matchTeamType;
            this.playMode = playMode;
            this.gameName = gameName;
            this.gamePassword = gamePassword;
            this.beatmapName = beatmapName;
            this.beatmapChecksum = beatmapChecksum;
            this.beatmapId = beatmapId;
            this.activeMods = activeMods;
            this.hostId = hostId;

            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                slotStatus[i] = i < initialSlotCount ? SlotStatus.Open : SlotStatus.Locked;
                slotId[i] = -1;
            }
        }

        public bMatch(Stream s)
            : this(new SerializationReader(s))
        {
        }

        public bMatch(SerializationReader sr)
        {
            ReadFromStream(sr);
        }

        public int slotUsedCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < MAX_PLAYERS; i++)
                    if ((slotStatus[i] & SlotStatus.HasPlayer) > 0)
                        count++;
                return count;
            }
        }

        public void ReadFromStream(SerializationReader sr)
        {
            matchId = sr.ReadInt32();
            inProgress = sr.ReadBoolean();
            matchType = (MatchTypes)sr.ReadByte();
            activeMods = (Mods)sr.ReadInt32();
            gameName = sr.ReadString();
            gamePassword = sr.ReadString();
            beatmapName = sr.ReadString();
            beatmapId = sr.ReadInt32();
            beatmapChecksum = sr.ReadString();
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                slotStatus[i] = (SlotStatus)sr.ReadByte();
                slotTeam[i] = (SlotTeams)sr.ReadByte();
                slotId[i] = sr.ReadInt32();
            }
            hostId = sr.ReadInt32();
            playMode = (PlayModes)sr.ReadByte();
            matchScoringType = (MatchScoringTypes)sr.ReadByte();
            matchTeamType = (MatchTeamTypes)sr.ReadByte();
        }

        public void WriteToStream(SerializationWriter sw)
        {
            sw.Write(matchId);
            sw.Write(inProgress);
            sw.Write((byte)matchType);
            sw.Write((int)activeMods);
            sw.Write(gameName);
            sw.Write(gamePassword);
            sw.Write(beatmapName);
            sw.Write(beatmapId);
            sw.Write(beatmapChecksum);
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                sw.Write((byte)slotStatus[i]);
                sw.Write((byte)slotTeam[i]);
                sw.Write(slotId[i]);
            }
            sw.Write(hostId);
            sw.Write((byte)playMode);
            sw.Write((byte)matchScoringType);
            sw.Write((byte)matchTeamType);
        }
    }
}
