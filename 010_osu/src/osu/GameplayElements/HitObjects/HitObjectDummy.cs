/*
 * An object that stands only for a time, to find a place in a manager's list of objects sorted by time.
 */
namespace osu.GameplayElements.HitObjects
{
    internal sealed class HitObjectDummy : HitObject
    {
        internal HitObjectDummy(HitObjectManager hitObjectManager, int time)
        {
            StartTime = EndTime = time;
        }

        internal override IncreaseScoreType Hit()
        {
            return IncreaseScoreType.Ignore;
        }
    }
}
