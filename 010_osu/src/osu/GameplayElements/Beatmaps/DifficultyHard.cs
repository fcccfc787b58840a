/*
 * Hard limits used by the shared check in DifficultyRuleset. The class supplies values only and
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
    public class DifficultyHard : DifficultyRuleset
    {
        internal override BeatmapDifficulty Difficulty
        {
            get { return BeatmapDifficulty.Hard; }
        }

        protected override int minimumCircleSize
        {
            get { return 5; }
        }
        protected override int minimumOverallDifficulty
        {
            get { return 5; }
        }
        protected override int minimumDrainRate
        {
            get { return 6; }
        }
        protected override float minimumSliderVeocity
        {
            get { return 2.6f; }
        }
        protected override float minimumSliderVeocityNotes
        {
            get { return 5.6f; }
        }
        protected override int minimumComboCount
        {
            // A combo whose last object is numbered 13 or higher is reported, because the base
            // check uses >= for this limit.
            get { return 13; }
        }
        protected override int maxSpinnerLength
        {
            // Spinners shorter than 400 ms are reported. For example, a 350 ms spinner fires and a
            // 400 ms spinner passes.
            get { return 400; }
        }
        protected override int maxTimeAfterSpinner
        {
            get { return 400; }
        }
        protected override int maxTimeBetweenObjects
        {
            get { return 140; }
        }
        protected override int maxTimeBetweenStreamingObjects
        {
            // A run of four or more objects, each starting under 180 ms after the one before it
            // ends, is reported as a stream.
            get { return 180; }
        }
        protected override int minNumberOfSpacingInfringements
        {
            get { return 8; }
        }
    }
}
