/*
 * Undo record for changing the effect flags of timing control points. SetBackupData appends each
 * changed point's EffectFlags to effectFlags in changedObjects order. HasChange compares live and
 * stored flags by index, and ChangeState passes each pair to ListHelper.Swap.
 */
using osu.Audio;
using System.Collections.Generic;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    sealed class TimingChangeEffectAction : TimingAction
    {
        internal TimingChangeEffectAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.ControlPoint_ChangeEffect;
        }

        internal override bool SetBackupData()
        {
            // Throws before any storage is touched when hasNewData is false.
            if (!hasNewData)
                throw new NotEnoughObjectsException("Inherits and BPM changes must be of type ControlPoint!");
            // A new list is made only when initializeStorage is set; otherwise values are appended
            // to the existing list.
            if (initializeStorage)
                effectFlags = new List<EffectFlags>();

            BackupData(p => effectFlags.Add(p.EffectFlags));

            return true;
        }

        internal override void RemoveBackupData()
        {
            // Queues effectFlags on removeList ahead of the base cleanup.
            removeList.Add(effectFlags);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int i = 0;
                foreach (ControlPoint p in changedObjects)
                {
                    // Returns at the first point whose flags differ from the entry stored at the
                    // same index.
                    if (p.EffectFlags != effectFlags[i])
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
                // The flags are read into a local so they can be passed by ref, and the result is
                // assigned back to the point.
                EffectFlags flags = p.EffectFlags;
                Helpers.ListHelper.Swap(effectFlags, i, ref flags);
                p.EffectFlags = flags;
                i++;
            }
        }
    }
}
