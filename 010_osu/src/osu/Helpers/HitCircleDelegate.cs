/*
 * Declares a callback type that receives one hit object and returns nothing.
 */
using osu.GameplayElements.HitObjects;

namespace osu.Helpers
{
    internal delegate void HitCircleDelegate(HitObject h);
}
