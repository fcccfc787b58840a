/*
 * Whether the object is of a kind, as the difficulty skills ask it.
 */
namespace osu.GameplayElements.HitObjects
{
    public abstract partial class HitObject
    {
        internal bool IsType(HitObjectType type) => Type.IsType(type);
    }
}
