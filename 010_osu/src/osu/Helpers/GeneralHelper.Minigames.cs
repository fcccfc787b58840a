using System.IO;

namespace osu.Helpers
{
    internal static partial class GeneralHelper
    {
        /// <summary>
        /// Joins path parts with the system's separator.
        /// </summary>
        internal static string Combine(params string[] paths) => Path.Combine(paths);
    }
}
