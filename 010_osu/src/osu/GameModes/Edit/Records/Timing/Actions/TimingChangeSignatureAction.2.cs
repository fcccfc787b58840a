/*
 * Undoable time-signature change for timing control points. SetBackupData fills tempos in the same
 * order as changedObjects, so tempos[j] belongs to the j-th point. ChangeState swaps each stored
 * value with the point's current signature, which lets the same call serve both undo and redo.
 */
using System.Collections.Generic;
using osu.Audio;
using osu.GameModes.Edit.Core;
using Action = osu.GameModes.Edit.Core.Action;
using osu.GameplayElements.Beatmaps;
using osu.Helpers;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingChangeSignatureAction : TimingAction
    {
        internal TimingChangeSignatureAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.TimingControlPointChangeSignature;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData) throw new Action.NotEnoughObjectsException("coloursActionNoData");

            // A fresh list is made only when the storage is being initialised; otherwise values
            // are appended to the existing one.
            if (initializeStorage)
                tempos = new List<TimeSignatures>();

            BackupData(p => tempos.Add(p.TimeSignature));

            return true;
        }

        internal override void RemoveBackupData()
        {
            // The list is queued in removeList before the base class runs its own removal.
            removeList.Add(tempos);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int j = 0;
                foreach (ControlPoint p in changedObjects)
                {
                    // This relies on tempos having one entry per changed point in the same order.
                    // A single mismatch counts as a change.
                    if (p.TimeSignature != tempos[j]) return true;
                    j++;
                }
                return false;
            }
        }

        internal override void ChangeState(State undoState)
        {
            int j = 0;
            foreach (ControlPoint p in changedObjects)
            {
                // Example: a point showing signature A with stored B ends with A stored and B on
                // the point. A second call swaps them back again.
                ListHelper.Swap(tempos, j, ref p.TimeSignature);
                j++;
            }
        }
    }
}
