/*
 * Undoable change to a storyboard event's scale, following the same pattern as the fade action.
 * SetBackupData reads only changedObjects[0] and keeps the sprite's current scale and its scale
 * transformations, passing each one to addScaleData. ChangeState lets EventScaleActionBase restore
 * the transformations first, then applies the stored scale and reselects the event.
 */
using osu.Graphics.Sprites;
using osu.GameplayElements.Events;

namespace osu.GameModes.Edit.Records.Events.Actions
{
    internal sealed class EventScaleAction : EventScaleActionBase
    {
        internal EventScaleAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Scale;
        }

        internal override bool SetBackupData()
        {
            if (!hasNewData)
                throw new NotEnoughObjectsException("osu! did not have any information to store.");

            if (initializeStorage)
                Initialize();


            Event ev = (Event)changedObjects[0];

            scaleValue = ev.Sprite.Scale;
            transformations = ev.Sprite.Transformations.FindAll(delegate(Transformation t) { return t.Type == TransformationType.Scale; });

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
            ev.Sprite.Scale = scaleValue;

            selectEvent(ev);
        }
    }
}
