using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;

namespace osu.GameModes.Online
{
    internal partial class MatchSetup
    {
        /// <summary>
        /// The host started the match: its beatmap, when present here, is played.
        /// </summary>
        internal static void MatchStart(ClientSideMatch match)
        {
            PlayerVs.Reset(match);
            Lobby.Status = LobbyStatus.Play;
            Beatmap beatmap = BeatmapManager.GetBeatmapByChecksumOrId(match.beatmapChecksum, match.beatmapId);
            if (beatmap != null)
                BeatmapManager.Current = beatmap;
            GameBase.ChangeMode(OsuModes.Play);
        }
    }
}
