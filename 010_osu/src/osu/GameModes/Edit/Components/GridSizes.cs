/*
 * Each underlying value doubles the one before (4, 8, 16, 32), so casting to int yields that
 * number directly.
 */
namespace osu.GameModes.Edit.Components
{
    internal enum GridSizes
    {
        Tiny = 4,
        Small = 8,
        Medium = 16,
        Large = 32,
    }
}
