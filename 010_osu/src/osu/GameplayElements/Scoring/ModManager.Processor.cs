/*
 * The mod multiplier as the score processors ask for it, from the score's own mods.
 */
using osu_common;

namespace osu.GameplayElements.Scoring
{
    internal static partial class ModManager
    {
        internal static double ScoreMultiplier(Score score, bool useScoreProcessor)
        {
            return ScoreMultiplier(score.enabledMods);
        }
    }
}
