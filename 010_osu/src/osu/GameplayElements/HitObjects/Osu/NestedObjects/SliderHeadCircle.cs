/*
 * Represents a slider's head as a nested object that adds nothing to its base class.
 */
namespace osu.GameplayElements.HitObjects.Osu.NestedObjects
{
    internal sealed class SliderHeadCircle : OsuNestedObject
    {
        public SliderHeadCircle(HitObject baseObject) : base(baseObject)
        {
        }
    }
}
