/*
 * Whether the latest click came from the player's own mouse: while a replay plays, the clicks are the
 * replay's.
 */
namespace osu.Input
{
    internal static partial class MouseManager
    {
        internal static bool PhysicalClickRegistered => !InputManager.ReplayMode;
    }
}
