/*
 * Computes a mania total from a 200000-point combo share and an 800000-point accuracy share,
 * scaled by the mod multiplier. AddScoreChange builds the combo share from combo-weighted hit
 * values.
 */
using System;
using System.Linq;
using osu_common;
using osu_common.Bancho.Objects;

namespace osu.GameplayElements.Scoring.Processors
{
    sealed class ScoreProcessorMania : ScoreProcessor
    {
        public ScoreProcessorMania(Score score)
            : base(score)
        { }

        internal double ComboScore
        {
            get { return 200000.0 * ComboPortion / ComboPortionMaximum; }
        }

        internal double AccuracyScore
        {
            // Accuracy is raised to the power 2 + 2 × accuracy, so 1.0 stays 1 while 0.9 gives
            // about 0.67, and the result is scaled by the fraction of all hits judged so far.
            get { return 800000.0 * Math.Pow(Score.Accuracy, 2f + 2f * Score.Accuracy) * ((double)Score.TotalHits / (double)MaximumAccurateHits); }
        }

        internal override int TotalScore
        {
            get
            {
                if (MaximumAccurateHits == 0)
                    return 0;

                return (int)Math.Round((ComboScore + AccuracyScore) * ModManager.ScoreMultiplier(Score, true));
            }
        }

        protected override void AddScoreChange(ScoreChange change)
        {
            // The weight is log4 of the combo, clamped to between 0.5 and log4(400) ≈ 4.32.
            if (change.ComboAtHit > 0) // Miss/tick should not count for combo
                ComboPortion += change.BaseHitValue * Math.Min(Math.Max(0.5, Math.Log(change.ComboAtHit, 4.0)), Math.Log(400.0, 4.0));
        }
    }
}
