/*
 * The song time a replay started at, which replay rendering sets when it starts one.
 */
namespace osu.Input
{
    internal static partial class InputManager
    {
        internal static int ReplayStartTime;
    }
}
