/*
 * Undo record for deleting storyboard events. Undo adds each event in removedObjects back to the
 * active event manager, and Redo removes them again. Both directions then rebuild the event list.
 */
using osu.GameplayElements.Events;
using osu_common;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Helpers;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventRemoveAction : EventAction
    {
        internal EventRemoveAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Event_Remove;
        }

        internal override bool SetBackupData()
        {
            // No extra state is backed up; the action works only from removedObjects.
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                // An action with no removed events reports no change.
                return removedObjects.Count > 0;
            }
        }

        internal override void ChangeState(State undoState)
        {
            switch (undoState)
            {
                case State.Undo:
                    foreach (Event removeEvent in removedObjects)
                    {
                        ActiveManager.eventManager.Add(removeEvent);
                    }
                    break;
                case State.Redo:
                    foreach (Event removeEvent in removedObjects)
                    {
                        ActiveManager.eventManager.Remove(removeEvent);
                    }
                    break;
            }
            // Runs after the switch for any state, so the list is rebuilt even when undoState
            // matches neither case.
            RefreshEventList();
        }
    }
}
