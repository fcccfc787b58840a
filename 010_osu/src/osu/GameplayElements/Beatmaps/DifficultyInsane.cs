/*
 * Insane limits used by the shared check in DifficultyRuleset. The class supplies values only and
 * adds no logic of its own.
 */
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameModes.Edit;
using osu.GameModes.Edit.AiMod;
using osu.GameModes.Edit.AiMod.Reports;
using osu.GameplayElements.HitObjects;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public class DifficultyInsane : DifficultyRuleset
    {
        internal override BeatmapDifficulty Difficulty
        {
            get { return BeatmapDifficulty.Insane; }
        }

        protected override int minimumCircleSize
        {
            get { return 6; }
        }
        protected override int minimumOverallDifficulty
        {
            get { return 8; }
        }
        protected override int minimumDrainRate
        {
            get { return 9; }
        }
        protected override float minimumSliderVeocity
        {
            get { return 3.2f; }
        }
        protected override float minimumSliderVeocityNotes
        {
            // At 120 BPM (msPerBeat 1), a 200 ms gap allows 0.2 × 100 × 1 × 8.0 = 160 units of
            // distance between objects.
            get { return 8.0f; }
        }
        protected override int minimumComboCount
        {
            get { return 19; }
        }
        protected override int maxSpinnerLength
        {
            // Zero turns the short-spinner check off, so spinners of any length pass at Insane.
            get { return 0; }
        }
        protected override int maxTimeAfterSpinner
        {
            get { return 150; }
        }
        protected override int maxTimeBetweenObjects
        {
            get { return 80; }
        }
        protected override int maxTimeBetweenStreamingObjects
        {
            get { return 100; }
        }
        protected override int minNumberOfSpacingInfringements
        {
            // The map is flagged only when the spacing rules produce more than 24 reports. Exactly
            // 24 passes.
            get { return 24; }
        }
    }
}
