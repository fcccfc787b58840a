/*
 * Whether the volume dials take the wheel and the volume keys now: always while the cursor is over a dial,
 * never while the chat is open, and in play not when the mouse wheel is disabled there (when asked).
 */
using osu.Configuration;
using osu.Online.Social;

namespace osu.GameModes.Play.Components
{
    internal static class VolumeControlModeHelper
    {
        internal static bool IsValidInCurrentMode(bool hovering, bool respectWheelDisabledInPlay)
        {
            if (hovering)
                return true;
            if (ChatEngine.IsVisible)
                return false;
            return !(respectWheelDisabledInPlay && GameBase.Mode == OsuModes.Play && ConfigManager.sMouseDisableWheel);
        }
    }
}
