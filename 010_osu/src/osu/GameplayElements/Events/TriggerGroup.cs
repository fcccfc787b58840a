/*
 * None is zero, so an unset TriggerGroup reads as None.
 */
namespace osu.GameplayElements.Events
{
    internal enum TriggerGroup
    {
        None,
        HitSound,
        Passing,
        Failing,
        HitObjectHit
    }
}
