/*
 * Expert limits used by the shared check in DifficultyRuleset. The class supplies values only and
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
    public class DifficultyExpert : DifficultyRuleset
    {
        internal override BeatmapDifficulty Difficulty
        {
            get { return BeatmapDifficulty.Expert; }
        }

        protected override int minimumCircleSize
        {
            get { return 7; }
        }
        protected override int minimumOverallDifficulty
        {
            get { return 8; }
        }
        protected override int minimumDrainRate
        {
            get { return 9; }
        }
        /// <summary>
        /// At 180 BPM, msPerBeat is 120/180 ≈ 0.667, so any slider multiplier above about 3.6 ×
        /// 0.667 = 2.4 is reported.
        /// </summary>
        protected override float minimumSliderVeocity
        {
            get { return 3.6f; }
        }
        protected override float minimumSliderVeocityNotes
        {
            get { return 9.4f; }
        }
        protected override int minimumComboCount
        {
            get { return 23; }
        }
        protected override int maxSpinnerLength
        {
            // Zero turns the short-spinner check off, so spinners of any length pass at Expert.
            get { return 0; }
        }
        protected override int maxTimeAfterSpinner
        {
            get { return 100; }
        }
        protected override int maxTimeBetweenObjects
        {
            // An object that starts less than 40 ms after the previous one ends is reported. At 40
            // ms or more it passes.
            get { return 40; }
        }
        protected override int maxTimeBetweenStreamingObjects
        {
            get { return 65; }
        }
        protected override int minNumberOfSpacingInfringements
        {
            get { return 40; }
        }
    }
}
