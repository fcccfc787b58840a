/*
 * What a difficulty calculation gives: the star rating and the mods it was made with.
 */
using osu_common;

namespace osu.GameplayElements.Beatmaps.Difficulty
{
    internal interface DifficultyAttributes
    {
        double StarRating { get; set; }
        Mods Mods { get; set; }
    }
}
