using System;
using System.Collections.Generic;
using osu.Helpers;
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    /// <summary>
    /// Used to change a timing point's kiai state.
    /// </summary>
    internal sealed class TimingChangeKiaiAction : TimingAction
    {
        /// <summary>
        /// Constructs an Action that is being reverted.
        /// </summary>
        /// <param name="record">The Record this Action is in.</param>
        internal TimingChangeKiaiAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.TimingChangeKiai;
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
                kiaiValues = new List<bool>();

            BackupData(delegate(ControlPoint p) { kiaiValues.Add(p.KiaiMode); });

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
                foreach (object o in changedObjects)
                {
                    ControlPoint point = (ControlPoint)o;

                    if (point.KiaiMode != kiaiValues[i])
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
                bool t = p.KiaiMode;

                p.KiaiMode = kiaiValues[i];

                kiaiValues[i] = t;
                
                i++;
            }
        }
    }
}
