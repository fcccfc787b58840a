/*
 * Inputs and running totals for simulating a score: mode, mods, beatmap and multipliers go in, and
 * combo and score come out.
 */
using osu.GameplayElements.Beatmaps;
using osu_common;

namespace osu.GameplayElements.Scoring
{
    public struct ScoreSimSettings
    {
        public PlayModes Mode;
        public PlayModes SourceMode;
        public Mods Mods;
        public Beatmap Beatmap;
        public double DifficultyMult;
        public double ScoreMultiplier;
        public bool KiaiActive;
    }

    public struct ScoreSimState
    {
        public int Combo;
        public int MaxCombo;
        /// <summary>
        /// TotalScoreD can hold fractions, which the long TotalScore cannot.
        /// </summary>
        public long TotalScore;
        public double TotalScoreD;
    }
}
