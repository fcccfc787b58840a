/*
 * GameBase members the difficulty calculators use: the number format ratings are shown in.
 */
using System.Globalization;

namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// Numbers as shown to the player, with a point for decimals whatever the system's culture.
        /// </summary>
        internal static readonly NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
    }
}
