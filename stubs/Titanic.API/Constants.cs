// Stand-in for the server's web API client: the beatmap status, genre and language values it speaks.
namespace Titanic.API.Constants
{
    public enum OnlineBeatmapStatus
    {
        Graveyard = -2,
        WIP = -1,
        Pending = 0,
        Ranked = 1,
        Approved = 2,
        Qualified = 3,
        Loved = 4
    }

    public enum BeatmapGenre
    {
        Any, Unspecified, VideoGame, Anime, Rock, Pop, Other, Novelty, HipHop, Electronic, Metal, Classical, Folk, Jazz
    }

    public enum BeatmapLanguage
    {
        Any, Unspecified, English, Japanese, Chinese, Instrumental, Korean, French, German, Swedish, Spanish, Italian, Russian, Polish, Other
    }
}
