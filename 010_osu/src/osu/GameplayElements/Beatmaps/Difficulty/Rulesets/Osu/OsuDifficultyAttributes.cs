/*
 * The result of a standard-mode difficulty calculation.
 */
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Osu
{
    internal sealed class OsuDifficultyAttributes : DifficultyAttributes
    {
        public double StarRating { get; set; }
        public Mods Mods { get; set; }
    }
}
