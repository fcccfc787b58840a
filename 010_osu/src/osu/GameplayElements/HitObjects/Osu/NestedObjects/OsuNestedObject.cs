/*
 * A part of a standard-mode hit object that is judged on its own, such as a slider's head circle.
 */
namespace osu.GameplayElements.HitObjects.Osu.NestedObjects
{
    internal abstract class OsuNestedObject
    {
        internal readonly HitObject BaseObject;

        protected OsuNestedObject(HitObject baseObject)
        {
            BaseObject = baseObject;
        }
    }
}
