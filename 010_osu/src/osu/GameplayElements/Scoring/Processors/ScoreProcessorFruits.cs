/*
 * Turns the score changes of a fruit-catching play into a total on a one-million-point scale,
 * before bonus points and the mod multiplier. AddScoreChange sorts each change into one of three
 * buckets: tiny-tick hits, flat bonus points, or combo-weighted points. TotalScore splits the
 * million between a combo share and a tiny-tick accuracy share. The split and the tiny-tick
 * maximum come from the tallies of an earlier pass, stored by Reset when storeStatistics is true,
 * so a full pass has to be stored before the totals of the next pass are weighted.
 */
using osu_common.Bancho.Objects;
using System;
using System.Linq;

namespace osu.GameplayElements.Scoring.Processors
{
    sealed class ScoreProcessorFruits : ScoreProcessor
    {
        private double fruitTinyScale;
        private int fruitTinyHitsMaximum;
        private int fruitTinyHits;

        public ScoreProcessorFruits(Score score)
            : base(score)
        { }

        internal override int TotalScore
        {
            get
            {
                if (MaximumAccurateHits == 0)
                    return 0;

                double fruitFullScaling = 1.0 - fruitTinyScale;

                double tinyAccuracy = fruitTinyHitsMaximum == 0 ? 0.0 : (double)fruitTinyHits / (double)fruitTinyHitsMaximum;

                // With fruitTinyScale 0.2 the combo share is 600000 + 400000 × 0.8 = 920000 and
                // the tiny share is 80000, so a complete, perfect pass reaches 1,000,000 before
                // bonus and multiplier.
                return (int)Math.Round(((600000.0 + 400000.0 * fruitFullScaling) * ComboPortion / ComboPortionMaximum + 400000.0 * fruitTinyScale * tinyAccuracy + BonusPortion) * ModManager.ScoreMultiplier(Score, true));
            }
        }

        internal override void Reset(bool storeStatistics = false)
        {
            // Both counts are read before base.Reset runs.
            int numTinyScoreChanges = Changes.Count(c => c.HitValue == IncreaseScoreType.FruitTickTiny);
            bool hadChanges = Changes.Count > 0;

            base.Reset(storeStatistics);

            if (hadChanges && storeStatistics)
            {
                // At this point fruitTinyHits still holds the tiny ticks counted during the pass
                // just ended, and that count becomes the maximum for later passes.
                fruitTinyHitsMaximum = fruitTinyHits;

                if (numTinyScoreChanges + MaximumAccurateHits == 0)
                    fruitTinyScale = 0.0;
                else
                    fruitTinyScale = (double)numTinyScoreChanges / ((double)numTinyScoreChanges + (double)MaximumAccurateHits);
            }

            fruitTinyHits = 0;
        }

        protected override void AddScoreChange(ScoreChange change)
        {
            if (change.HitValue == IncreaseScoreType.FruitTickTiny)
                ++fruitTinyHits;
            else if (change.HitValue == IncreaseScoreType.FruitTick || change.HitValue == IncreaseScoreType.SpinnerBonus)
                BonusPortion += change.BaseHitValue;
            else
                ComboPortion += change.BaseHitValue * Math.Min(Math.Max(0.5, Math.Log(change.ComboAtHit, 4.0)), Math.Log(200.0, 4.0));
        }
    }
}
