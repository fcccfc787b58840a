/*
 * Records a change to the sample set of timing control points for undo and redo. SetBackupData
 * requires new data and appends each point's sample set to sampleSets through BackupData.
 * HasChange and ChangeState then walk changedObjects in step with sampleSets by index.
 */
using System;
using System.Collections.Generic;
using osu_common.Helpers;

using osu.Audio;
using osu.Helpers;
namespace osu.GameModes.Edit.Records.Timing.Actions
{
    class TimingChangeSoundSampleAction : TimingAction
    {
        //for only osu!

        internal TimingChangeSoundSampleAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Timing_ChangeSoundSample;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData)
            {
                // Backing up with no new data throws NotEnoughObjectsException instead of
                // returning false.
                throw new NotEnoughObjectsException();
            }

            if (initializeStorage)
            {
                // A new list is created only when initializeStorage is set; otherwise the sample
                // sets are appended to the existing list.
                sampleSets = new List<SampleSet>();
            }

            BackupData(p => sampleSets.Add(p.SampleSet));

            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(sampleSets);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int index = 0;
                foreach (ControlPoint p in changedObjects)
                {
                    // Any point whose live sample set differs from the stored one at the same
                    // index counts as a change, so sampleSets needs an entry for every changed
                    // point.
                    if (p.SampleSet != sampleSets[index]) //fail
                    {
                        return true;
                    }

                    ++index;
                }

                return false;
            }
        }

        internal override void ChangeState(State undoState)
        {
            int index = 0;
            foreach (ControlPoint p in changedObjects)
            {
                // p.SampleSet is passed by ref, so the helper can write the stored value at this
                // index back into the point.
                ListHelper.Swap(sampleSets, index, ref p.SampleSet);

                ++index;
            }
        }
    }
}
