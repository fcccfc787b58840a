/*
 * The middle button (it pauses a play) and whether the latest click was a game click rather than one a
 * sprite took.
 */
using Microsoft.Xna.Framework.Input;

namespace osu.Input
{
    internal static partial class MouseManager
    {
        internal static ButtonState mouseMiddle;

        internal static bool gameClickRegistered => !InputManager.LastClickHandled;
    }
}
