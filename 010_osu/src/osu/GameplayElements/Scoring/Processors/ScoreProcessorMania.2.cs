/*
 * Computes mania score as a combo part of up to 200,000 plus an accuracy part of up to 800,000,
 * then scales the sum by the mod multiplier. AddScoreChange adds to ComboPortion for each hit, and
 * ComboScore divides that total by ComboPortionMaximum.
 */
using System;
using osu.GameplayElements.Scoring.Scores;
using osu.GameplayElements.Scoring.Scoring;

namespace osu.GameplayElements.Scoring.Processors
{
    internal sealed class ScoreProcessorMania : ScoreProcessor
    {
        public ScoreProcessorMania(Score score)
            : base(score)
        {
        }

        /// <summary>
        /// Score from combo.
        /// Range: [0, 200,000]
        /// </summary>
        internal double ComboScore => 200000 * ComboPortion / ComboPortionMaximum;

        /// <summary>
        /// Score from accuracy and hit completion.
        /// Range: [0, 800,000]
        /// </summary>
        internal double AccuracyScore => 800000 * Math.Pow(Score.Accuracy, 2 + 2 * Score.Accuracy) * ((double)Score.TotalHits / MaximumAccurateHits);

        /// <summary>
        /// Final score, including mods.
        /// </summary>
        internal override int TotalScore
        {
            get
            {
                // Returning zero here avoids dividing by zero in the TotalHits /
                // MaximumAccurateHits ratio inside AccuracyScore.
                if (MaximumAccurateHits == 0)
                    return 0;
                return (int)Math.Round((ComboScore + AccuracyScore) * ModManager.ScoreMultiplier(Score, true));
            }
        }

        protected override void AddScoreChange(ScoreChange change)
        {
            // A hit at zero combo adds nothing. Otherwise the weight is log base 4 of the combo,
            // clamped between 0.5 and log4(400), about 4.32. For example, a combo of 16 gives a
            // weight of 2, and a combo of 1 gives 0.5.
            if (change.ComboAtHit > 0)
                ComboPortion += change.BaseHitValue * Math.Min(Math.Max(0.5, Math.Log(change.ComboAtHit, 4)), Math.Log(400, 4));
        }

    }
}
