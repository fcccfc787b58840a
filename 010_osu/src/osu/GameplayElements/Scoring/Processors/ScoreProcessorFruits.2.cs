/*
 * Scores the fruits mode: tiny-hit changes are only counted, while every other change goes to the
 * base processor. Each Reset with stored statistics fixes the tiny-hit maximum and the share of
 * the score that tiny hits may earn.
 */
using System;
using System.Linq;



namespace osu.GameplayElements.Scoring.Processors
{
    class ScoreProcessorFruits : ScoreProcessor
    {

        private double fruitTinyScale; //scale of 0-1 from tinyHitCount/(tinyHitCount+MaximumAccurateHits)
        private int fruitTinyHitsMaximum; //total maximum hits on tiny fruits
        private int fruitTinyHits; //number of tiny hits gained during this "section"

        public ScoreProcessorFruits(osu.GameplayElements.Score score)
            : base(score)
        {
        }

        internal override int TotalScore
        {
            get
            {
                if (this.MaximumAccurateHits == 0) return 0;

                // With no tiny hits recorded at the last stored reset, the tiny share counts as
                // zero instead of dividing by zero.
                double fruitTinyScore = fruitTinyHitsMaximum == 0 ? 0 : ((double)fruitTinyHits / (double)fruitTinyHitsMaximum);

                // The combo part keeps what tiny hits don't take: with a scale of 0.25 it can
                // reach 975000, and 40 of 50 tiny hits add 100000 × 0.25 × 0.8 = 20000.
                return (int)(((900000 + 100000 * (1 - fruitTinyScale)) * this.ComboPortion / ComboPortionMaximum + 100000 * fruitTinyScale * fruitTinyScore + this.BonusPortion) * ModManager.ScoreMultiplier(this.Score, true));
            }
        }

        internal override void Reset(bool storeStatistics = false)
        {
            // Both values are read from Changes before base.Reset is called.
            int tinyHitCount = Changes.Count(c => ((c.HitValue & HitValue.TinyHit) > 0));
            bool hitSections = Changes.Count > 0;

            base.Reset(storeStatistics);

            if (hitSections && storeStatistics)
            {
                fruitTinyHitsMaximum = fruitTinyHits;
                // For example, 50 tiny hits and 150 accurate hits give a scale of 50 / 200 = 0.25.
                if (tinyHitCount + MaximumAccurateHits == 0)
                    fruitTinyScale = 0;
                else
                    fruitTinyScale = (double)tinyHitCount / (double)(tinyHitCount + MaximumAccurateHits);
            }

            fruitTinyHits = 0;
        }

        protected override void AddScoreChange(ScoreChange change)
        {
            // Tiny hits are kept out of base.AddScoreChange and only counted.
            if ((change.HitValue & HitValue.TinyHit) > 0)
                fruitTinyHits++;
            else
                base.AddScoreChange(change);
        }
    }
}
