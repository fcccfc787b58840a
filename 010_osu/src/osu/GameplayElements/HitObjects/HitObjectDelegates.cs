/*
 * Callback type that takes one HitObject and returns nothing.
 */
namespace osu.GameplayElements.HitObjects
{
    internal delegate void HitObjectDelegate(HitObject h);
}
