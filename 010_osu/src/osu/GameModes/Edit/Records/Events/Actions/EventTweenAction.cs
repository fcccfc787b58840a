/*
 * Undo and redo for tweening a storyboard event. The backup captures the sprite position, scale
 * and initial colour of the first changed event. ChangeState writes those values back and selects
 * the event.
 */
using System;

using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    sealed class EventTweenAction : EventAction
    {
        internal EventTweenAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Event_Tween;
        }

        internal override bool SetBackupData()
        {
            // Only the first entry of changedObjects is used, and the cast requires it to be an
            // Event.
            Event e = (Event)changedObjects[0];

            positionValue = e.Sprite.Position;
            scaleValue = e.Sprite.Scale;
            colourValue = e.Sprite.InitialColour;

            return true;
        }

        /// <summary>
        /// Always reports a change, without comparing with the live sprite.
        /// </summary>
        internal override bool HasChange { get { return true; } }

        internal override void ChangeState(State undoState)
        {
            Event e = (Event)changedObjects[0];

            e.Sprite.Position = positionValue;
            e.Sprite.Scale = scaleValue;
            e.Sprite.InitialColour = colourValue;

            selectEvent(e);
        }

    }
}
