/*
 * Records control points taken out of the timing list: undo puts them back, redo takes them out again.
 */
using osu.Audio;

namespace osu.GameModes.Edit.Records.Timing.Actions
{
    internal sealed class TimingRemoveAction : TimingAction
    {
        internal TimingRemoveAction(TimingRecord record, Modifier mod) : base(record, mod)
        {
            Type = ActionType.Remove;
        }

        internal override bool HasChange => removedObjects.Count > 0;

        internal override void ChangeState(State undoState)
        {
            foreach (ControlPoint c in removedObjects)
            {
                if (undoState == State.Undo)
                    AudioEngine.ControlPoints.Add(c);
                else
                    AudioEngine.ControlPoints.Remove(c);
            }
            AudioEngine.ResetControlPoints();
            AudioEngine.UpdateActiveTimingPoint(undoState == State.Undo);
        }
    }
}
