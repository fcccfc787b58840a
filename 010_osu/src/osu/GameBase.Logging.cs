/*
 * GameBase members for the on-screen log, the debug messages shown over everything; F11 shows or hides it.
 */
using Microsoft.Xna.Framework.Input;
using osu.Input.Handlers;
using osu.Logging;

namespace osu
{
    public partial class GameBase
    {
        internal static OnScreenLog OnScreenLog;

        private static void createOnScreenLog()
        {
            OnScreenLog = new OnScreenLog();
            KeyboardHandler.OnKeyPressed += (sender, k) =>
            {
                if (k != Keys.F11)
                    return false;

                OnScreenLog.ToggleVisibility();
                return true;
            };
        }
    }
}
