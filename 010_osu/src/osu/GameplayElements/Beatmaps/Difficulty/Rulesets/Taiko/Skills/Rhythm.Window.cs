/*
 * The great hit window, in ms at the play's clock rate, within which a rhythm change goes unnoticed.
 */
namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Skills
{
    internal sealed partial class Rhythm
    {
        private readonly double greatHitWindow;
    }
}
