/*
 * Undoable colour change for a single event sprite. SetBackupData captures the first changed
 * event's initial colour, and passes each of its colour transformations to addColourData.
 * ChangeState lets the base class handle the transformation data, then writes the captured colour
 * back and selects the event.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using Action = osu.GameModes.Edit.Core.Action;
using osu.GameplayElements.Events;
using osu_common.Helpers;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventColourAction : EventColourActionBase
    {
        internal EventColourAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.EventColourChange;
        }

        internal override bool SetBackupData()
        {
            // Throws instead of returning false when there is no new data to capture.
            if (!hasNewData) throw new Action.NotEnoughObjectsException("coloursActionNoData");

            if (initializeStorage)
                Initialize();

            // Only the first changed event is backed up and restored; any others in changedObjects
            // are ignored.
            Event e = (Event)changedObjects[0];
            colourValue = e.Sprite.InitialColour;

            transformations = e.Sprite.Transformations.FindAll(t => t.Type == TransformationType.Colour);
            transformations.ForEach(addColourData);

            return true;
        }

        internal override bool HasChange => true;

        internal override void ChangeState(State undoState)
        {
            // The base call must come first so the transformations are handled before the initial
            // colour is written.
            base.ChangeState(undoState);

            Event e = (Event)changedObjects[0];

            e.Sprite.InitialColour = colourValue;

            selectEvent(e);
        }
    }
}
