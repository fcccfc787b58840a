/*
 * Ranking screen style: follow the skin, or force Classic or Modern.
 */
namespace osu.GameModes.Ranking
{
    public enum RankingTheme { UseSkinStyle, Classic, Modern }
}
