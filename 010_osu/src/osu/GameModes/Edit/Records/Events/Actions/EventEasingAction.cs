using osu.GameplayElements.Events;
using osu.Graphics.Sprites;


namespace osu.GameModes.Edit.Records.Events.Actions
{
    class EventEasingAction : EventAction
    {
        internal EventEasingAction(EventRecord record, Modifier mod)
            : base(record, mod)
        {
            Type = ActionType.Event_Easing;
        }

        internal override bool SetBackupData()
        {
            //storeData event and transformation
            Event storedEvent = (Event)changedObjects[0];
            transformations.ForEach(t => easingValue = t.Easing);

            return true;
        }
       
        internal override bool HasChange //if modifier has changed at all
        {
            //even if easing is the same, we still have a change because we've manually chosen that transformation.
            get { return  transformations.Count > 0; }
        }


        internal override void ChangeState(State undoState)
        {
            Event storedEvent = (Event)changedObjects[0];
            Transformation t = transformations[0];

            //swap data
            EasingTypes tempData = t.Easing;
            t.Easing = easingValue;
            easingValue = tempData;

            selectEvent(storedEvent); //update display
        }
    }
}
