using System;
using System.Collections.Generic;
using osu.Helpers;
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    /// <summary>
    /// Used to change a timing point's volume.
    /// </summary>
    internal sealed class TimingChangeVolumeAction : TimingAction
    {
        /// <summary>
        /// Constructs an Action that is being reverted.
        /// </summary>
        /// <param name="record">The Record this Action is in.</param>
        internal TimingChangeVolumeAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.TimingChangeVolume;
        }

        /// <summary>
        /// Backups.
        /// </summary>
        internal override bool SetBackupData()
        {
            //These checks are necessary to prevent deep copies being produced each time an action is created (i.e. each change of the hitobject list).
            if (!hasNewData)
                throw new Action.NotEnoughObjectsException();

            if (initializeStorage)
                volumes = new List<int>();

            BackupData(delegate(ControlPoint p) { volumes.Add(p.Volume); });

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
                foreach (object o in changedObjects)
                {
                    ControlPoint point = (ControlPoint)o;

                    if (point.Volume != volumes[i])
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
                ListHelper.Swap<int>(volumes, i, ref p.Volume);
                i++;
            }
        }
    }
}
