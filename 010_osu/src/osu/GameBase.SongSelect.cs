/*
 * The two favourite lists of song select, held as beatmap checksums.
 */
using System.Collections.Generic;

namespace osu
{
    public partial class GameBase
    {
        internal static readonly List<string> FavouritesA = new List<string>();
        internal static readonly List<string> FavouritesB = new List<string>();
    }
}
