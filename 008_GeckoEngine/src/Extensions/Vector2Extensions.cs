using System.Globalization;
using System.Numerics;

namespace GeckoEngine.Extensions;

public static class Vector2Extensions
{
    /// <summary>
    ///     Converts a Vector2 to a config string with invariant numeric culture.
    /// </summary>
    public static string ToConfigString(this Vector2 v2) =>
        v2.X.ToString(CultureInfo.InvariantCulture) + "," + v2.Y.ToString(CultureInfo.InvariantCulture);
}
