/*
 * Undoable horizontal or vertical flip of one event sprite. The modifier chosen when the action is
 * made decides which flag SetBackupData captures and which flag ChangeState writes.
 */
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventFlipAction : EventAction
    {
        internal EventFlipAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.FlipSprite;
        }

        internal override bool SetBackupData()
        {
            Event e = (Event)changedObjects[0];

            // Horizontal is checked first, so it wins if both modifiers are set. A modifier with
            // neither flag throws NotSupportedException.
            if (HasModifier(Modifier.Horizontal)) flipHorizontalValue = e.Sprite.FlipHorizontal;
            else if (HasModifier(Modifier.Vertical)) flipVerticalValue = e.Sprite.FlipVertical;
            else throw new System.NotSupportedException();

            return true;
        }

        internal override bool HasChange => true;

        /// <summary>
        /// The same captured flag is written for both undo and redo; undoState is not read.
        /// </summary>
        internal override void ChangeState(State undoState)
        {
            Event e = (Event)changedObjects[0];

            if (HasModifier(Modifier.Horizontal)) e.Sprite.FlipHorizontal = flipHorizontalValue;
            else if (HasModifier(Modifier.Vertical)) e.Sprite.FlipVertical = flipVerticalValue;

            selectEvent(e);
        }
    }
}
