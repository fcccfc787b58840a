/*
 * Scores the osu mode: 700000 for combo, 300000 for accuracy, plus the bonus portion, all times
 * the mod multiplier.
 */
using System;

namespace osu.GameplayElements.Scoring.Processors
{
    internal class ScoreProcessorOsu : ScoreProcessor
    {

        public ScoreProcessorOsu(Score score)
            : base(score)
        {
        }

        internal override int TotalScore
        {
            get
            {
                // When no accurate hits are expected, the score is 0, which also avoids dividing
                // by zero.
                if (MaximumAccurateHits == 0) return 0;

                // Raising accuracy to the tenth power is steep: 0.9 keeps only about 35% of the
                // accuracy share.
                return
                    (int)
                    ((700000.0 * ComboPortion / ComboPortionMaximum
                    + 300000.0 * Math.Pow(Score.Accuracy, 10) * ((double)Score.TotalHits / MaximumAccurateHits)
                    + BonusPortion)
                    * ModManager.ScoreMultiplier(Score, true));
            }
        }
    }
}
