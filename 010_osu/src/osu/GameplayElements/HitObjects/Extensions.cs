/*
 * Flag tests for note and hit-sound types: true when the value shares any bit with the given mask.
 */
namespace osu.GameplayElements.HitObjects
{
    public static class Extensions
    {
        public static bool IsType(this HitObjectType Type, HitObjectType type)
        {
            return (Type & type) > 0;
        }

        public static bool IsType(this HitObjectSoundType Type, HitObjectSoundType type)
        {
            return (Type & type) > 0;
        }
    }
}
