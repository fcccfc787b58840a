using Microsoft.Xna.Framework;
using osu.GameModes.Online;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Play
{
    /// <summary>
    /// Play in a multiplayer match: keeps what the server reports of the match's players, by slot.
    /// </summary>
    internal class PlayerVs : Player
    {
        internal static ClientSideMatch Match;
        internal static bool AllPlayersLoaded;
        internal static bool AllPlayersCompleted;
        internal static readonly bScoreFrame[] Scores = new bScoreFrame[bMatch.MAX_PLAYERS];
        internal static readonly bool[] Failed = new bool[bMatch.MAX_PLAYERS];
        internal static readonly bool[] Skipped = new bool[bMatch.MAX_PLAYERS];

        internal static new PlayerVs Instance => Player.Instance as PlayerVs;

        internal PlayerVs(Game game) : base(game)
        {
        }

        /// <summary>
        /// Starts keeping a new match's play: nobody has loaded, scored, failed or skipped yet.
        /// </summary>
        internal static void Reset(ClientSideMatch match)
        {
            Match = match;
            matchScoreboard = null;
            AllPlayersLoaded = AllPlayersCompleted = false;
            for (int i = 0; i < bMatch.MAX_PLAYERS; i++)
            {
                Scores[i] = null;
                Failed[i] = Skipped[i] = false;
            }
        }

        /// <summary>
        /// Keeps a player's latest score; the frame's id is the player's slot.
        /// </summary>
        internal static void MatchScoreUpdate(bScoreFrame frame)
        {
            if (frame.id < Scores.Length)
                Scores[frame.id] = frame;
        }

        internal static void MatchPlayerFailed(int slot)
        {
            if (slot >= 0)
                Failed[slot] = true;
        }

        internal static void MatchPlayerSkipped(int slot)
        {
            if (slot >= 0)
                Skipped[slot] = true;
        }

        /// <summary>
        /// Leaves the play for the results, also when the match was aborted before the end.
        /// </summary>
        internal void GotoRanking(bool aborted)
        {
            AllPlayersCompleted |= aborted;
            GameBase.ChangeMode(OsuModes.Rank);
        }
    }
}
