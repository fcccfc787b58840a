/*
 * Records a change to the custom sample sets of timing control points so it can be undone and
 * redone. The old value of each changed point is saved in sampleValues, in the same order as
 * changedObjects. Undo and redo run the same pass, which exchanges each saved value with the
 * point's current one through ListHelper.Swap.
 */
using System;
using System.Collections.Generic;
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingChangeCustomAction : TimingAction
    {
        internal TimingChangeCustomAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.TimingChangeCustom;
        }

        internal override bool SetBackupData()
        {
            // Backing up without new control points is an error, not a no-op.
            if (!hasNewData) throw new NotEnoughObjectsException("");

            // The list is created only when initializeStorage is set; otherwise BackupData appends
            // to the existing list.
            if (initializeStorage)
                sampleValues = new List<CustomSampleSet>();

            BackupData(p => sampleValues.Add(p.CustomSamples));

            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(sampleValues);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int i = 0;
                foreach (ControlPoint p in changedObjects)
                {
                    // Index i pairs each point with its saved value, so the two collections must
                    // match in order and length.
                    if (p.CustomSamples != sampleValues[i])
                        return true;
                    i++;
                }
                return false;
            }
        }

        /// <summary>
        /// undoState is never read, because exchanging the values reverses whichever state is
        /// current.
        /// </summary>
        internal override void ChangeState(State undoState)
        {
            int i = 0;
            foreach (ControlPoint p in changedObjects)
            {
                Helpers.ListHelper.Swap(sampleValues, i, ref p.CustomSamples);
                i++;
            }
        }

        private void ApplyCustom(ControlPoint p)
        {
            sampleValues.Add(p.CustomSamples);
        }
    }
}
