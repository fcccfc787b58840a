/*
 * The keys bound to the game's two buttons in play (ConfigManager's keyboard binds): the first and third
 * hold the left button, the second and fourth the right, beside the mouse's own buttons. leftButton1 and
 * rightButton1 are held by the mouse or the first pair of keys, leftButton2 and rightButton2 by the second
 * pair; the i forms tell that they went down on this update. A key pressed and let go between two updates
 * counts as held for one (for the mania columns too). With sMouseDisableButtons the mouse's own buttons do nothing
 * in play; the keys still do.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;

namespace osu.Input
{
    internal static partial class InputManager
    {
        internal static bool leftButton1, leftButton2, rightButton1, rightButton2;
        internal static bool leftButton1i, leftButton2i, rightButton1i, rightButton2i;

        private static readonly List<Keys> keysPressedThisFrame = new List<Keys>();

        internal static bool keyHeld(Keys k)
        {
            return GameBase.Mode == OsuModes.Play && (PressedKeys.Contains(k) || keysPressedThisFrame.Contains(k));
        }

        /// <summary>
        /// Adds the bound keys to the mouse's left and right buttons.
        /// </summary>
        private static void UpdateButtonKeys(ref bool left, ref bool right)
        {
            if (GameBase.Mode == OsuModes.Play && ConfigManager.sMouseDisableButtons)
                left = right = false;

            bool l1 = left || keyHeld(ConfigManager.sKeyboardBind1);
            bool l2 = keyHeld(ConfigManager.sKeyboardBind3);
            bool r1 = right || keyHeld(ConfigManager.sKeyboardBind2);
            bool r2 = keyHeld(ConfigManager.sKeyboardBind4);

            leftButton1i = l1 && !leftButton1;
            leftButton2i = l2 && !leftButton2;
            rightButton1i = r1 && !rightButton1;
            rightButton2i = r2 && !rightButton2;
            leftButton1 = l1;
            leftButton2 = l2;
            rightButton1 = r1;
            rightButton2 = r2;

            left = l1 || l2;
            right = r1 || r2;
        }
    }
}
