/*
 * The kinds of mania notes: a tap, a hold, and a tap in the stage's special column.
 */
namespace osu.GameplayElements.HitObjects.Mania
{
    internal enum ManiaNoteType
    {
        Normal,
        Long,
        Special
    }
}
