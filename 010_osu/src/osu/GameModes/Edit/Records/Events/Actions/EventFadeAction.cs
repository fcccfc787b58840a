/*
 * Undoable change to a storyboard event's fading. SetBackupData reads only the first changed event
 * and stores its sprite's current alpha and its fade transformations, passing each transformation
 * to addScaleData. ChangeState lets the base class restore those transformations first, then
 * applies the stored alpha and reselects the event.
 */
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventFadeAction : EventScaleActionBase
    {
        internal EventFadeAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Fade;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData)
                throw new NotEnoughObjectsException("osu! did not have any information to store.");

            if (initializeStorage)
                Initialize();

            Event ev = (Event)changedObjects[0];

            alphaValue = ev.Sprite.Alpha;
            transformations = ev.Sprite.Transformations.FindAll(delegate(Transformation t) { return t.Type == TransformationType.Fade; });

            transformations.ForEach(delegate(Transformation t) { addScaleData(t); });

            return true;
        }

        internal override bool HasChange
        {
            // No comparison is made; this action always counts as changed.
            get { return true; }
        }

        internal override void ChangeState(State undoState)
        {
            base.ChangeState(undoState);

            Event ev = (Event)changedObjects[0];
            ev.Sprite.Alpha = alphaValue;

            selectEvent(ev);
        }
    }
}
