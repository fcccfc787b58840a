using System;
using System.Collections.Generic;
using osu.Helpers;
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    /// <summary>
    /// Used to change a timing point's signature.
    /// </summary>
    internal sealed class TimingChangeSignatureAction : TimingAction
    {
        /// <summary>
        /// Constructs an Action that is being reverted.
        /// </summary>
        /// <param name="record">The Record this Action is in.</param>
        internal TimingChangeSignatureAction(TimingRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.TimingChangeSignature;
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
                tempos = new List<int>();

            BackupData(delegate(ControlPoint p) { tempos.Add(p.TimeSignature); });

            return true;
        }

        internal override void RemoveBackupData()
        {
            removeList.Add(tempos);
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

                    if (point.TimeSignature != tempos[i])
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
                ListHelper.Swap<int>(tempos, i, ref p.TimeSignature);
                i++;
            }
        }
    }
}
