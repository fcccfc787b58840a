/*
 * Undoable action for events added to the editor's event manager. Undo removes each added event,
 * redo adds it back, and the event list is refreshed after either.
 */
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventAddAction : EventAction
    {
        internal EventAddAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.AddEvent;
        }

        /// <summary>
        /// Nothing needs capturing, because the added events are already kept in addedObjects.
        /// </summary>
        internal override bool SetBackupData() => true;

        internal override bool HasChange => addedObjects.Count > 0;

        internal override void ChangeState(State undoState)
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

            // Runs for both directions, so the list shown always matches the manager.
            RefreshEventList();
        }
    }
}
