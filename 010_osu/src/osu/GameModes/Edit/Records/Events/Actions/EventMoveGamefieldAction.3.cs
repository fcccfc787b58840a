/*
 * Records an editor undo step for moving the sprite of a gamefield event. SetBackupData captures
 * the sprite's position and movement transformations from the first changed event. ChangeState
 * lets the base class apply the state, then restores that position and reselects the event.
 */
using System;
using osu.GameplayElements.Events;
using osu.Graphics.Sprites;
using osu_common;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    /// <summary>
    /// Moving of a complete sprite (and yet tied to a gamefield event).
    /// </summary>
    internal sealed class EventMoveGamefieldAction : EventMoveActionBase
    {
        internal EventMoveGamefieldAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Move_Gamefield;
        }

        internal override bool SetBackupData()
        {
            // Capturing without new data is an error, not a no-op.
            if (!hasNewData)
                throw new Action.NotEnoughObjectsException(CommonStrings.NotEnoughObjects);

            if (initializeStorage)
                Initialize();

            // Only the first changed object is read, and it must be an Event.
            Event e = (Event)changedObjects[0];

            firstPosition = e.Sprite.Position;
            // Only Movement transformations are kept, and each is passed to addPositionData.
            transformations = e.Sprite.Transformations.FindAll(t => t.Type == TransformationType.Movement);
            transformations.ForEach(addPositionData);

            return true;
        }

        internal override bool HasChange
        {
            get
            {
                // Any recorded object counts as a change, even if its position is unchanged.
                return changedObjects.Count > 0;
            }
        }

        internal override void ChangeState(State undoState)
        {
            base.ChangeState(undoState);

            Event e = (Event)changedObjects[0];
            // Restored after base.ChangeState, so the saved first position is the one that
            // remains.
            e.Sprite.Position = firstPosition;

            selectEvent(e);
        }
    }
}
