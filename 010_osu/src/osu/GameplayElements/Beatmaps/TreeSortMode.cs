/*
 * How song select arranges the song list; each value but None and Search is a tab.
 */
namespace osu.GameplayElements.Beatmaps
{
    internal enum TreeSortMode
    {
        None,
        All,
        Artist,
        Title,
        Creator,
        FavouritesA,
        FavouritesB,
        Search
    }
}
