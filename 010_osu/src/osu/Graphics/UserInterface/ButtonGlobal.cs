/*
 * Picks the button theme from the configured button style; when no explicit style is set, the
 * theme follows the active skin source and the old-graphics preference.
 */
using Microsoft.Xna.Framework;
using osu.Configuration;
using osu.Graphics.Skinning;
using osu_common.Helpers;
using osu.Graphics.Primitives;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.UserInterface
{
    public static class ButtonGlobal
    {
        /// <summary>
        /// Configuration-friendly Button theme based access
        /// </summary>
        internal static pButton.ButtonTheme DefaultTheme
        {
            get
            {
                switch (ConfigManager.sButtonStyle)
                {
                    case pButton.ButtonStyle.Classic:
                        return pButton.ButtonTheme.Classic;
                    case pButton.ButtonStyle.Modern:
                        return pButton.ButtonTheme.Modern;
                    case pButton.ButtonStyle.Disabled:
                    default:
                        // Disabled, or any style value not matched above, falls back to the skin:
                        // Modern only when the skin source is Stable2013 and sPreferOldGraphics is
                        // false. For example, Stable2013 with sPreferOldGraphics true gives
                        // Classic, and Stable2008 always gives Classic.
                        return ConfigManager.sSkinStyle == SkinSource.Stable2013 && !ConfigManager.sPreferOldGraphics ? pButton.ButtonTheme.Modern : pButton.ButtonTheme.Classic;
                }
            }
        }
    }
}
