using System;
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    /// <summary>
    /// Used to scale a sprite's vectors. Usually present in storyboards.
    /// </summary>
    internal sealed class EventVectorScaleAction : EventMoveActionBase
    {
        /// <summary>
        /// Constructs an Action that is being reverted.
        /// </summary>
        /// <param name="record">The Record this Action is in.</param>
        internal EventVectorScaleAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventVectorScale;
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
            vectorScaleValue = eventObject.Sprite.VectorScale;

            transformations = eventObject.Sprite.Transformations.FindAll(
                delegate(Transformation t)
                { return t.Type == TransformationType.VectorScale; });

            transformations.ForEach(addPositionData);

            return true;
        }

        internal override bool HasChange { get { return true; } }

        internal override void ChangeState(EventAction.State undoState)
        {
            base.ChangeState(undoState);
            Event eventObject = (Event)changedObjects[0];
			eventObject.Sprite.Position = firstPosition;
			eventObject.Sprite.VectorScale = vectorScaleValue;
            selectEvent(eventObject);
        }
    }
}
