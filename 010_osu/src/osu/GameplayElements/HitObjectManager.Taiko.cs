/*
 * What the drum mode's objects read on the manager: a manager built with the hit factory of the ruleset
 * that plays, the window pixels per texture pixel of a sprite on the field (SpriteRatio), and how long a
 * finished slider takes to fade.
 */
using osu.GameplayElements.HitObjects;

namespace osu.GameplayElements
{
    public partial class HitObjectManager
    {
        internal const int PreEmptSliderComplete = 240;

        internal static float SpriteRatio => GameBase.WindowRatio;

        /// <summary>
        /// A manager whose objects the given factory makes; without one, its own.
        /// </summary>
        internal HitObjectManager(HitFactory hitFactory)
        {
            this.hitFactory = hitFactory ?? CreateHitFactory();
            this.hitFactory.hitObjectManager = this;
        }
    }
}
