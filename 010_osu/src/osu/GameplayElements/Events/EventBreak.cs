/*
 * A break: a stretch with no hit objects, during which health does not drain.
 */
namespace osu.GameplayElements.Events
{
    internal class EventBreak : Event
    {
        internal EventBreak(int startTime, int endTime)
        {
            Type = EventTypes.Break;
            StartTime = startTime;
            EndTime = endTime;
        }

        internal override void SetStartTime(int time)
        {
            StartTime = time;
        }

        internal override void SetEndTime(int time)
        {
            EndTime = time;
        }

        internal override bool Load()
        {
            return Loaded = true;
        }

        internal override Event Clone()
        {
            return new EventBreak(StartTime, EndTime);
        }
    }
}
