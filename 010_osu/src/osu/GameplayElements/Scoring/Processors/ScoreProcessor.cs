/*
 * Accumulates a play's score: Add carries the running combo into each change, records it, then
 * passes it to AddScoreChange, which adds spinner points to a flat bonus portion and everything
 * else to a combo-weighted portion. Reset can first snapshot maximums from the recorded changes,
 * which subclasses computing TotalScore may use.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace osu.GameplayElements.Scoring.Processors
{
    abstract class ScoreProcessor
    {
        protected List<ScoreChange> Changes = new List<ScoreChange>();
        protected Score Score;
        protected int MaximumCombo;
        protected int MaximumAccurateHits;
        protected double ComboPortionMaximum;

        internal double ComboPortion;
        internal double BonusPortion;

        internal abstract int TotalScore { get; }

        public ScoreProcessor(Score score)
        {
            Score = score;
        }

        internal virtual void Reset(bool storeStatistics)
        {
            // The snapshot must happen before Clear, since it reads the recorded changes; with no
            // changes, the earlier maximums are kept.
            if (Changes.Count > 0 && storeStatistics)
            {
                MaximumCombo = Changes.Last().ComboAtHit;
                MaximumAccurateHits = Changes.Count(c => c.HitValue >= IncreaseScoreType.Hit300);
                ComboPortionMaximum = ComboPortion;
            }

            ComboPortion = 0;
            BonusPortion = 0;

            Changes.Clear();
        }

        internal void Add(ScoreChange change)
        {
            // Each change inherits the previous combo, so a change without ComboIncrease leaves it
            // unchanged.
            if (Changes.Count > 0)
                change.ComboAtHit = Changes.Last().ComboAtHit;

            if (change.ComboIncrease)
            {
                if (change.HitValue > IncreaseScoreType.Miss)
                    change.ComboAtHit++;
                else
                    change.ComboAtHit = 0;
            }

            Changes.Add(change);

            AddScoreChange(change);
        }

        protected virtual void AddScoreChange(ScoreChange change)
        {
            if (change.HitValue == IncreaseScoreType.SpinnerSpinPoints || change.HitValue == IncreaseScoreType.SpinnerBonus)
                BonusPortion += change.BaseHitValue;
            else
                ComboPortion += change.BaseHitValue * (1 + change.ComboAtHit / 10.0);
        }
    }
}
