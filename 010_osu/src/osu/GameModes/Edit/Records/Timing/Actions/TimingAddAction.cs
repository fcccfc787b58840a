/*
 * Records control points added to the timing list, so undo can take them out and redo can put them
 * back. Nothing is snapshotted beforehand, and the action counts as a change only when at least
 * one point was added.
 */
using System;
using System.Collections.Generic;
using osu.Audio;
using osu_common;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingAddAction : TimingAction
    {
        internal TimingAddAction(TimingRecord record, Modifier mod) : base(record, mod)
        {
            Type = ActionType.TimingAdd;
        }

        internal override bool SetBackupData()
        {
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                return (addedObjects.Count > 0);
            }
        }

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    foreach (ControlPoint c in addedObjects)
                    {
                        AudioEngine.ControlPoints.Remove(c);
                    }
                    // In both directions the list is reset and the active timing point refreshed
                    // once, after the loop has changed the membership.
                    AudioEngine.ResetControlPoints();
                    AudioEngine.UpdateActiveTimingPoint(false);
                    break;
                case State.Redo:
                    foreach (ControlPoint c in addedObjects)
                    {
                        AudioEngine.ControlPoints.Add(c);
                    }
                    AudioEngine.ResetControlPoints();
                    AudioEngine.UpdateActiveTimingPoint(true);
                    break;
            }
        }
    }
}
