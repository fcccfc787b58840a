/*
 * Which cursor is shown over the window: the system's (showMouse) or the game's own (showGame).
 */
namespace osu.Input
{
    internal static partial class MouseManager
    {
        internal static bool showMouse => GameBase.Instance != null && GameBase.Instance.IsMouseVisible;

        internal static bool showGame => !showMouse;
    }
}
