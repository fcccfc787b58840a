/*
 * Undoes and redoes a change to the end time of storyboard events. It stores the first event's old
 * end time and shifts every changed event by the same difference.
 */
using System;
using osu.GameplayElements.Events;
using osu_common;
namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventChangeLengthAction : EventAction
    {
        internal EventChangeLengthAction(EventRecord record, Modifier mod) : base(record, mod)
        {
            Type = ActionType.EventChangeLength;
        }
        internal override bool SetBackupData()
        {
            Event evt = (Event)changedObjects[0];
            endOffset = evt.EndTime;
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                return true;
            }
        }

        internal override void ChangeState(State undoState)
        {
            int newOffset = ((Event)changedObjects[0]).EndTime;
            // Example: stored 1000 and current 1500 give a difference of 500, so every event ends
            // 500 earlier and 1500 is stored; the next call computes -500 and moves them back.
            int difference = newOffset - endOffset;
            endOffset = newOffset;
            foreach (Event evt in changedObjects)
            {
                evt.SetEndTime(evt.EndTime - difference);
            }
        }
    }
}
