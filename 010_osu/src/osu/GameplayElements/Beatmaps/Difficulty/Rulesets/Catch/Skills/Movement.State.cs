/*
 * What the catch movement skill carries from one fruit to the next: how far and
 * how quickly it last moved, and whether it is buzzing back and forth.
 */
namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Catch.Skills
{
    internal sealed partial class Movement
    {
        /// <summary>
        /// Half the catcher's width, in normalised units.
        /// </summary>
        private readonly float HalfCatcherWidth;

        /// <summary>
        /// The clock rate, by which the catcher moves faster too.
        /// </summary>
        private readonly double catcherSpeedMultiplier;

        private float lastDistanceMoved;
        private float lastExactDistanceMoved;
        private double lastStrainTime;
        private bool isInBuzzSection;
    }
}
