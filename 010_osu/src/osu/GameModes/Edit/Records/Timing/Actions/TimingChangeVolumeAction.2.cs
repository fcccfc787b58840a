using System;
using System.Collections.Generic;
using osu.GameplayElements;
using osu.GameplayElements.Events;
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingChangeVolumeAction : TimingAction
    {
        internal TimingChangeVolumeAction(TimingRecord record, TimingRecord.Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.TimingChangeVolume;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData) throw new NotEnoughObjectsException("");

            if (initializeStorage)
                volumes = new List<int>();

            BackupData(p => volumes.Add(p.Volume));

            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(volumes);
            base.RemoveBackupData();
        }

        internal override bool HasChange
        {
            get
            {
                int i = 0;
                foreach (ControlPoint p in changedObjects)
                {
                    if (p.Volume != volumes[i])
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
                Helpers.ListHelper.Swap(volumes, i, ref p.Volume);
                i++;
            }
        }

        private void ApplyVolume(ControlPoint p)
        {
            volumes.Add(p.Volume);
        }
    }
}
