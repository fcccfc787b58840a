using System.IO;

namespace osu.Helpers
{
    internal static partial class GeneralHelper
    {
        /// <summary>
        /// A path with the platform's separator throughout.
        /// </summary>
        internal static string PathSanitise(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
