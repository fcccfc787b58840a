using System;
using System.Collections.Generic;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    /// <summary>
    /// Adds an event.
    /// </summary>
    internal sealed class EventAddAction : EventAction
    {
        /// <summary>
        /// Constructs an Action that is being reverted.
        /// </summary>
        /// <param name="record">The Record this Action is in.</param>
        internal EventAddAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventAdd;
        }

        internal override bool SetBackupData()
        {
            //Do not need backups.
            return true;
        }

        internal override bool HasChange { get { return (addedObjects.Count > 0); } }

        internal override void ChangeState(EventAction.State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    foreach (Event e in addedObjects)
                        ActiveManager.eventManager.Remove(e);
                    break;

                case State.Redo:
                    foreach (Event e in addedObjects)
                        ActiveManager.eventManager.Add(e);
                    break;
            }

            RefreshEventList();
        }
    }
}
