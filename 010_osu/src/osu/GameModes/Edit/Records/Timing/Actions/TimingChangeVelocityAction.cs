/*
 * Undoable change to the current beatmap's slider velocity multiplier. SetBackupData stores
 * DifficultySliderMultiplier, and HasChange compares the stored value with the live one.
 * ChangeState swaps the two, so repeated calls alternate between them, and then has the hit object
 * manager lay its sliders out again.
 */
namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingChangeVelocityAction : TimingAction
    {
        internal TimingChangeVelocityAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.ChangeVelocity;
        }

        protected override bool usesActiveStorage
        {
            get { return false; }
        }

        /// <summary>
        /// This method ignores hasNewData and always succeeds, because the value comes from the
        /// current beatmap rather than from the changed objects.
        /// </summary>
        internal override bool SetBackupData()
        {
            sliderVelocity = osu.GameplayElements.Beatmaps.BeatmapManager.Current.DifficultySliderMultiplier;
            return true;
        }

        internal override void RemoveBackupData()
        {
            sliderVelocity = 0;
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get { return sliderVelocity != osu.GameplayElements.Beatmaps.BeatmapManager.Current.DifficultySliderMultiplier; }
        }

        internal override void ChangeState(State undoState)
        {
            double tempVelocity = osu.GameplayElements.Beatmaps.BeatmapManager.Current.DifficultySliderMultiplier;
            osu.GameplayElements.Beatmaps.BeatmapManager.Current.DifficultySliderMultiplier = sliderVelocity;
            sliderVelocity = tempVelocity;

            ActiveManager.hitObjectManager.UpdateSliders();
        }
    }
}
