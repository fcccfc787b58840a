/*
 * Undo and redo for the beatmap's slider tick rate. The backup captures the current rate, and each
 * ChangeState swaps the stored value with the live one, so the same call serves for both undo and
 * redo.
 */
using osu.GameplayElements.Beatmaps;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    sealed class TimingChangeTickRateAction : TimingAction
    {
        internal TimingChangeTickRateAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Timing_ChangeTickRate;
        }

        protected override bool usesActiveStorage { get { return false; } }

        internal override bool SetBackupData()
        {
            sliderTickRate = BeatmapManager.Current.DifficultySliderTickRate;
            return true;
        }
        internal override void RemoveBackupData()
        {
            sliderTickRate = 0;
            base.RemoveBackupData();
        }

        /// <summary>
        /// A change exists only when the live rate differs from the value captured at backup.
        /// </summary>
        internal override bool HasChange { get { return sliderTickRate != BeatmapManager.Current.DifficultySliderTickRate; } }

        internal override void ChangeState(State undoState)
        {
            double oldTickRate = BeatmapManager.Current.DifficultySliderTickRate;

            // Swapping instead of assigning keeps the rate being replaced in storage, ready for
            // the opposite step.
            BeatmapManager.Current.DifficultySliderTickRate = sliderTickRate;
            sliderTickRate = oldTickRate;

            // Hit objects are updated after the rate changes.
            ActiveManager.hitObjectManager.UpdateStaticVars(true);
        }
    }
}
