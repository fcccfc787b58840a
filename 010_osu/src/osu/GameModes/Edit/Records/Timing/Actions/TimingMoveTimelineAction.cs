/*
 * Undoable move of timing control points along the timeline, recording each point's offset.
 * startOffsets is filled in BackupData's visiting order, so index i matches the i-th changed
 * point, and HasChange and ChangeState rely on that pairing. The list is created only when it is
 * null, not when initializeStorage is set, so later backups append to it.
 */
using System.Collections.Generic;
using osu.Helpers;
using osu.Audio;
using osu.GameplayElements.HitObjects.Osu;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingMoveTimelineAction : TimingAction
    {
        internal TimingMoveTimelineAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.MoveTimeline;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData)
                throw new NotEnoughObjectsException("osu! did not have any information to store.");

            if (startOffsets == null)
                startOffsets = new List<double>();

            BackupData(delegate(ControlPoint p) { startOffsets.Add(p.Offset); });

            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(startOffsets);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int i = 0;
                foreach (object o in changedObjects)
                {
                    if (((ControlPoint)o).Offset != startOffsets[i])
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
                // Each stored offset is traded with the live one via ListHelper.Swap. Afterwards
                // the audio engine rebuilds its control points and picks the active timing point
                // for the new offsets.
                ListHelper.Swap(startOffsets, i, ref p.Offset);
                i++;
            }

            AudioEngine.ResetControlPoints();
            AudioEngine.UpdateActiveTimingPoint(true);
        }
    }
}
