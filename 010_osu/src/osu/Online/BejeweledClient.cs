/*
 * Stand-in for the minigame's score server and its client: there is no such server here, so the scores
 * submitted this session are the online leaderboard, and a fetch answers from them at once.
 */
using System.Collections.Generic;
using System.Linq;
using osu.GameModes.Play.Rulesets.Bejeweled;

namespace osu.Online
{
    internal static class BejeweledClient
    {
        private static readonly object locker = new object();
        private static readonly List<ScoreRecord> submitted = new List<ScoreRecord>();
        private static List<ScoreRecord> lastLeaderboard = new List<ScoreRecord>();
        private static bool received;

        internal static void Initialize()
        {
        }

        internal static void SubmitScore(ScoreRecord score)
        {
            lock (locker)
                submitted.Add(score);
        }

        internal static void ResetLeaderboardFlag()
        {
            received = false;
        }

        /// <summary>
        /// Asks for the best scores of a mode and gem count; HasReceivedLeaderboard turns true when they are in.
        /// </summary>
        internal static void FetchLeaderboard(BejeweledGameMode mode, BejeweledGemCount gemCount)
        {
            lock (locker)
                lastLeaderboard = submitted.Where(s => s.Mode == mode && s.GemCount == (int)gemCount).OrderByDescending(s => s.Score).Take(50).ToList();
            received = true;
        }

        internal static bool HasReceivedLeaderboard() => received;

        internal static List<ScoreRecord> GetLastLeaderboard()
        {
            lock (locker)
                return new List<ScoreRecord>(lastLeaderboard);
        }
    }
}
