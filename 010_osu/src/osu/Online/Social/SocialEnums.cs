/*
 * Report reasons plus user list filters and sort orders; each starts at zero, so Insults, All and
 * Name are their types' defaults.
 */
namespace osu.Online.Social
{
    enum Reasons
    {
        Insults,
        Spam,
        Cheating,
        UnwantedContent,
        Nonsense,
        Other
    }

    public enum UserFilterType
    {
        All,
        Friends,
        Country,
        Near
    }

    public enum UserSortMode
    {
        Name,
        Rank,
        Country,
        WorldMap,
        Timezone
    }
}
