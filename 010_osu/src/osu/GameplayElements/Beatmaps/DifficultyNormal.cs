/*
 * Normal limits used by the shared check in DifficultyRuleset. The class supplies values only and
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
    public class DifficultyNormal : DifficultyRuleset
    {
        internal override BeatmapDifficulty Difficulty
        {
            get { return BeatmapDifficulty.Normal; }
        }

        protected override int minimumCircleSize
        {
            get { return 4; }
        }
        protected override int minimumOverallDifficulty
        {
            get { return 4; }
        }
        protected override int minimumDrainRate
        {
            get { return 4; }
        }
        protected override float minimumSliderVeocity
        {
            get { return 2f; }
        }
        protected override float minimumSliderVeocityNotes
        {
            get { return 4.2f; }
        }
        protected override int minimumComboCount
        {
            get { return 9; }
        }
        protected override int maxSpinnerLength
        {
            // Spinners shorter than 1500 ms are reported. For example, a 1200 ms spinner fires.
            get { return 1500; }
        }
        protected override int maxTimeAfterSpinner
        {
            // A note that starts less than 1200 ms after a spinner ends is reported.
            get { return 1200; }
        }
        protected override int maxTimeBetweenObjects
        {
            get { return 200; }
        }
        protected override int maxTimeBetweenStreamingObjects
        {
            get { return 250; }
        }
        protected override int minNumberOfSpacingInfringements
        {
            // Two or more spacing reports flag the map, because the count must be strictly greater
            // than 1.
            get { return 1; }
        }
    }
}
