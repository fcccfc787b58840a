/*
 * Records and reverts a change to one event sprite's origin, taken as the first entry of
 * changedObjects. SetBackupData saves the current origin, HasChange compares it with the live one,
 * and ChangeState swaps the two, so one call serves both undo and redo.
 */
using osu.GameplayElements.Events;
using osu.Graphics.Sprites;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    /// <summary>
    /// Used to change a sprite's origin. Found as "0" in storyboard commands.
    /// </summary>
    internal sealed class EventOriginAction : EventAction
    {
        internal EventOriginAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventOrigin;
        }

        internal override bool SetBackupData()
        {
            Event eventObject = (Event)changedObjects[0];
            originValue = eventObject.Sprite.Origin;
            return true;
        }

        internal override bool HasChange
        {
            get
            {
                Event eventObject = (Event)changedObjects[0];
                return eventObject.Sprite.Origin!=originValue;
            }
        }

        internal override void ChangeState(EventAction.State undoState)
        {
            Event eventObject = (Event)changedObjects[0];
            // Swapping leaves the origin from before the call in originValue, ready for the
            // opposite step.
            Origins tempOrigin = eventObject.Sprite.Origin;
            eventObject.Sprite.Origin = originValue;
            originValue = tempOrigin;

            // The origin has changed, so the texture alignment is recomputed for it.
            eventObject.Sprite.UpdateTextureAlignment();
            selectEvent(eventObject);
        }
    }
}
