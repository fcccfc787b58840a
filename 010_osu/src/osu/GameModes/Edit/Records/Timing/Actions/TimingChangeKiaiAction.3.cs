/*
 * Saves the kiai flag of each changed control point so that an edit can be undone and redone. The
 * flags are stored in kiaiValues in the order BackupData hands points to the delegate. HasChange
 * and ChangeState read that list by position while walking changedObjects, so the two must stay
 * aligned.
 */
using System.Collections.Generic;
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingChangeKiaiAction : TimingAction
    {
        internal TimingChangeKiaiAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        { Type = ActionType.Timing_Kiai; }

        internal override bool SetBackupData()
        {
            // The backup needs new data first; without it, an exception is thrown.
            if (!hasNewData)
                throw new NotEnoughObjectsException("Kiai Action needs new data which was not recieved");

            if (initializeStorage)
                kiaiValues = new List<bool>();

            BackupData(delegate(ControlPoint p)
                           {
                               kiaiValues.Add(p.KiaiMode);
                           }
                     );

            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(kiaiValues);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int i = 0;
                foreach (ControlPoint point in changedObjects)
                {
                    // The first mismatch returns true; an empty changedObjects gives false.
                    if (point.KiaiMode != kiaiValues[i])
                        return true;
                    i++;
                }
                return false;
            }
        }

        internal override void ChangeState(Action.State undoState)
        {
            int i = 0;
            foreach (ControlPoint point in changedObjects)
            {
                // This swaps each point's flag with its stored one: a point with true and stored
                // false becomes false and stored true. A second call swaps them back, so this one
                // method serves both undo and redo.
                bool backupValue = point.KiaiMode;
                point.KiaiMode = kiaiValues[i];
                kiaiValues[i] = backupValue;

                i++;
            }
        }
    }
}
