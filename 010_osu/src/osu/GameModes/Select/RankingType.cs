/*
 * Local is member zero and therefore the default value of an unset RankingType.
 */
namespace osu.GameModes.Select
{
    public enum RankingType
    {
        Local,
        Top,
        SelectedMod,
        Friends,
        Country
    }
}
