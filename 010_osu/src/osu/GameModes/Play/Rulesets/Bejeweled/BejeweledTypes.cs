/*
 * Types for a match-three minigame: modes, gem counts, leaderboard source, gem kinds, a per-mode
 * controller contract and a stored score record.
 */
using System;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public enum BejeweledGameMode { Blitz, Classic, Endless }
    public enum BejeweledGemCount { Five = 5, Seven = 7 }
    public enum BejeweledLeaderboardType { Local, Online }

    public enum GemType
    {
        Ladybug, Standard, Fruits, Taiko, Mania, Heart, KiaiDanger, Hypercube,
        /// <summary>
        /// Empty is -1, so it stays outside the gem kinds, which count up from Ladybug at 0.
        /// </summary>
        Empty = -1
    }

    /// <summary>
    /// Per-mode rules: Update receives the elapsed time as an int dt together with the board, and
    /// IsOver reports whether the mode has finished.
    /// </summary>
    public interface IBejeweledGameModeController
    {
        void Initialize();
        void Update(int dt, BejeweledGameBoard board);
        bool IsOver { get; }
        void AdvanceOrRestart();
        void ForceEnd();
    }

    public struct ScoreRecord
    {
        public uint ScoreId;
        public uint Score;
        public DateTime Date;
        public int UserId;
        public string UserName;
        public uint TotalMatches;
        public uint Hypercubes;
        public uint LightningGems;
        public uint FlameGems;
        public BejeweledGameMode Mode;
        public uint Round;
        public long TotalTimeMs;
        public uint BonusTimeGemsIgnited;
        public string Version;
        public int GemCount;
    }
}
