/*
 * Computes the total score as a combo share plus an accuracy share plus a bonus, all scaled by the
 * mods' multiplier.
 */
namespace osu.GameplayElements.Scoring.Processors
{
    internal sealed class ScoreProcessorOsu : ScoreProcessor
    {
        public ScoreProcessorOsu(Score score)
            : base(score)
        { }

        internal override int TotalScore
        {
            get
            {
                // Returning zero here also keeps the hit ratio below from dividing by zero.
                if (MaximumAccurateHits == 0)
                    return 0;
                // With full combo, accuracy 1, all hits judged and no bonus, the sum is 700000 +
                // 300000 = 1000000 before the multiplier.
                return (int)System.Math.Round(
                    (700000d * ComboPortion / ComboPortionMaximum
                    + 300000 * System.Math.Pow(Score.Accuracy, 10) * ((double)Score.TotalHits / MaximumAccurateHits) + BonusPortion)
                    * ModManager.ScoreMultiplier(Score, true));
            }
        }
    }
}
