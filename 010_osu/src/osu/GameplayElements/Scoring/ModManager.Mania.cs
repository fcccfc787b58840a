/*
 * The mod multiplier as the mania difficulty view asks for it, for a mode and beatmap: the mods' own
 * multiplier, which neither changes here.
 */
using osu.GameplayElements.Beatmaps;
using osu_common;

namespace osu.GameplayElements.Scoring
{
    internal static partial class ModManager
    {
        internal static double ScoreMultiplier(Mods mods, PlayModes mode, Beatmap beatmap)
        {
            return ScoreMultiplier(mods);
        }
    }
}
