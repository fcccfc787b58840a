/*
 * Undo record for changing the beat length of timing control points. SetBackupData appends each
 * changed point's BeatLength to beatLengths in changedObjects order. HasChange and ChangeState
 * pair points with stored entries by that same index. ChangeState hands each live value and its
 * stored entry to ListHelper.Swap, then recomputes whether the point is a timing change.
 */
using osu.Audio;
using System.Collections.Generic;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    sealed class TimingChangeBeatLengthAction : TimingAction
    {
        internal TimingChangeBeatLengthAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.ControlPoint_ChangeBeatLength;
        }

        internal override bool SetBackupData()
        {
            // Throws before any storage is created or filled when hasNewData is false.
            if (!hasNewData)
                throw new NotEnoughObjectsException("Inherits and BPM changes must be of type ControlPoint!");
            // A new list is made only when initializeStorage is set; otherwise values are appended
            // to the existing list.
            if (initializeStorage)
                beatLengths = new List<double>();

            BackupData(p => beatLengths.Add(p.BeatLength));

            return true;
        }

        internal override void RemoveBackupData()
        {
            // Queues beatLengths on removeList before the base cleanup runs.
            removeList.Add(beatLengths);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                // Index i pairs each point with the entry recorded for it; e.g. live values 500
                // and 400 against stored values 500 and 300 return true at the second point.
                int i = 0;
                foreach (ControlPoint p in changedObjects)
                {
                    if (p.BeatLength != beatLengths[i])
                        return true;
                    i++;
                }
                return false;
            }
        }

        internal override void ChangeState(State undoState)
        {
            int i = 0;
            foreach (ControlPoint p in changedObjects)
            {
                Helpers.ListHelper.Swap(beatLengths, i, ref p.BeatLength);
                // TimingChange becomes true for a BeatLength of 0 or more and false for a negative
                // one.
                p.TimingChange = p.BeatLength >= 0; // Note: this will correctly fix BeatLength to 0% or 100%, and also update whether the timing is classified as a BPM change or inherit
                i++;
            }
        }
    }
}
