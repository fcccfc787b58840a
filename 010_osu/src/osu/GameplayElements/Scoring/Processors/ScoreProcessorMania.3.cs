/*
 * Scores the mania mode from a log-scaled combo share worth up to 200000 and an accuracy share
 * worth up to 800000, times the mod multiplier.
 */
using System;

namespace osu.GameplayElements.Scoring.Processors;

internal class ScoreProcessorMania : ScoreProcessor
{
    private const double combo_base = 4;

    internal double ComboScore => (200000.0 * ComboPortion / ComboPortionMaximum);

    /// <summary>
    /// Accuracy is raised to 1 + 4 × accuracy, so 0.9 gives 0.9^4.6 ≈ 0.62, and the result is then
    /// scaled by the fraction of maximum hits judged so far.
    /// </summary>
    internal double AccuracyScore =>
        (800000 * Math.Pow(Score.Accuracy, 1 + Score.Accuracy * 4) * ((double)Score.TotalHits / MaximumAccurateHits));

    public ScoreProcessorMania(Score score)
        : base(score)
    {
    }

    internal override int TotalScore
    {
        get
        {
            if (MaximumAccurateHits == 0) return 0;

            return (int)((ComboScore + AccuracyScore) * ModManager.ScoreMultiplier(Score, true));
        }
    }

    protected override void AddScoreChange(ScoreChange change)
    {
        // Combo 0 is skipped because its log is negative infinity. The weight is the base-4 log of
        // the combo, capped at combo 400 (≈4.32), so combo 16 weighs 2.
        if (change.ComboAtHit > 0)
            ComboPortion += change.BaseHitValue * Math.Min(Math.Log(change.ComboAtHit, combo_base), Math.Log(400, combo_base));
    }
}
