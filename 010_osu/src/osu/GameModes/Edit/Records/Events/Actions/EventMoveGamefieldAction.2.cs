/*
 * Undoable move of a single event sprite. SetBackupData records the first changed event's
 * position, and passes its movement transformations to addPositionData. ChangeState lets the base
 * class handle those transformations, then writes the recorded position back and selects the
 * event.
 */
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;
using osu_common.Helpers;
using Action = osu.GameModes.Edit.Core.Action;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventMoveGamefieldAction : EventMoveActionBase
    {
        internal EventMoveGamefieldAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Move;
        }

        internal override bool SetBackupData()
        {
            // Throws instead of returning false when there is no new data to capture.
            if (!hasNewData) throw new Action.NotEnoughObjectsException("coloursActionNoData");

            if (initializeStorage)
                Initialize();

            Event e = (Event)changedObjects[0];
            firstPosition = e.Sprite.Position;

            transformations = e.Sprite.Transformations.FindAll(t => t.Type == TransformationType.Movement);
            transformations.ForEach(addPositionData);

            return true;
        }

        /// <summary>
        /// Any changed object counts as a change; positions are not compared.
        /// </summary>
        internal override bool HasChange => changedObjects.Count > 0;

        internal override void ChangeState(State undoState)
        {
            base.ChangeState(undoState);

            // Only the first changed event's position is restored, after the base handles the
            // transformation data.
            Event e = (Event)changedObjects[0];
            e.Sprite.Position = firstPosition;

            selectEvent(e);
        }
    }
}
