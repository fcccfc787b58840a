/*
 * The folder the skins are kept in, one folder each.
 */
using System.IO;

namespace osu
{
    public partial class GameBase
    {
        internal static string SkinDirectory => Path.Combine(OsuMain.UserPath, "Skins");
    }
}
