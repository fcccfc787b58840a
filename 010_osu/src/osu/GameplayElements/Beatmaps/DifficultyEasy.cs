/*
 * Rules for the Easy difficulty. Every limit is zero, and the map check is replaced with one that
 * always returns true without adding any reports.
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
    public class DifficultyEasy : DifficultyRuleset
    {
        internal override BeatmapDifficulty Difficulty
        {
            get { return BeatmapDifficulty.Easy; }
        }

        protected override int minimumCircleSize
        {
            get { return 0; }
        }
        protected override int minimumOverallDifficulty
        {
            get { return 0; }
        }
        protected override int minimumDrainRate
        {
            get { return 0; }
        }
        protected override float minimumSliderVeocity
        {
            get { return 0; }
        }
        protected override float minimumSliderVeocityNotes
        {
            get { return 0; }
        }
        protected override int minimumComboCount
        {
            get { return 0; }
        }
        protected override int maxSpinnerLength
        {
            get { return 0; }
        }
        protected override int maxTimeAfterSpinner
        {
            get { return 0; }
        }
        protected override int maxTimeBetweenObjects
        {
            get { return 0; }
        }
        protected override int maxTimeBetweenStreamingObjects
        {
            get { return 0; }
        }
        protected override int minNumberOfSpacingInfringements
        {
            get { return 0; }
        }

        /// <summary>
        /// The base check is replaced because zero limits would not switch it off. With a spacing
        /// limit of 0, any spacing report fires. With a slider velocity limit of 0, any positive
        /// multiplier fires. With a note velocity of 0, the allowed distance is 0, so nearly any
        /// movement between objects fires.
        /// </summary>
        internal override bool CheckMapMeetsRequirements(BeatmapStarCalculator bsc)
        {
            return true;
        }
    }
}
