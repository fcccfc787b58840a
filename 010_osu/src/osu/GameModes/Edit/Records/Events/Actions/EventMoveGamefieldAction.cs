using System;
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    /// <summary>
    /// Moves a sprite on the gamefield.
    /// </summary>
    internal sealed class EventMoveGamefieldAction : EventMoveActionBase
    {
        /// <summary>
        /// Constructs an Action that is being reverted.
        /// </summary>
        /// <param name="record">The Record this Action is in.</param>
        internal EventMoveGamefieldAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventMoveGamefield;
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
                Initialize();

            Event eventObject = (Event)changedObjects[0];
            firstPosition = eventObject.Sprite.Position;

            transformations = eventObject.Sprite.Transformations.FindAll(
                delegate(Transformation t)
                { return t.Type == TransformationType.Movement; });

            transformations.ForEach(addPositionData);

            return true;
        }

        internal override bool HasChange { get { return changedObjects.Count > 0; } }

        internal override void ChangeState(EventAction.State undoState)
        {
            base.ChangeState(undoState);
            Event eventObject = (Event)changedObjects[0];
            eventObject.Sprite.Position = firstPosition;
            selectEvent(eventObject);
        }
    }
}
