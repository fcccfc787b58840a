/*
 * Shares one number format across the library.
 */
using System.Globalization;

namespace osu_common
{
    class osu_common
    {
        /// <summary>
        /// Passing false ignores the user's own overrides of en-US settings.
        /// </summary>
        internal static NumberFormatInfo nfi = new CultureInfo(@"en-US",false).NumberFormat;
    }
}
