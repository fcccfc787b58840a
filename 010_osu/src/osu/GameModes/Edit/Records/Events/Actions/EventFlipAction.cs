/*
 * Undo record for flipping a storyboard event's sprite. SetBackupData stores either the horizontal
 * or the vertical flip flag of the first changed event, chosen by the modifier. ChangeState writes
 * that stored flag back to the sprite and reselects the event.
 */
using osu.GameplayElements.Events;
using osu_common;
using Microsoft.Xna.Framework;
using System;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventFlipAction : EventAction
    {
        internal EventFlipAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Event_Flip;
        }

        internal override bool SetBackupData()
        {
            Event sr = (Event)changedObjects[0];

            // Horizontal is checked first, so a modifier carrying both flags backs up only the
            // horizontal flip; a modifier carrying neither throws.
            if (HasModifier(Modifier.Horizontal))
                flipHorizontalValue = sr.Sprite.FlipHorizontal;
            else if (HasModifier(Modifier.Vertical))
                flipVerticalValue = sr.Sprite.FlipVertical;
            else
                throw new InvalidOperationException();
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                // Reports a change whatever the sprite's current flags are.
                return true;
            }
        }

        internal override void ChangeState(State undoState)
        {
            Event sr = (Event)changedObjects[0];

            // Unlike SetBackupData, a modifier matching neither flag does nothing here instead of
            // throwing.
            if (HasModifier(Modifier.Horizontal))
                sr.Sprite.FlipHorizontal = flipHorizontalValue;
            else if (HasModifier(Modifier.Vertical))
                sr.Sprite.FlipVertical = flipVerticalValue;

            selectEvent(sr);
        }
    }
}
