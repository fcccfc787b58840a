/*
 * The settings typed by the menu's, the game's, the skins' and the widgets' own enums (Menu,
 * GameBase, SkinSource, pButton, Dropdown).
 */
using osu.GameModes;
using osu.Graphics.Skinning;
using osu.Graphics.UserInterface;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static Menu.BackgroundImageSource sBackgroundImageSource;
        internal static pButton.ButtonStyle sButtonStyle = pButton.ButtonStyle.Disabled;
        internal static DropdownStyle sDropdownStyle = DropdownStyle.Disabled;
        internal static GameBase.fpsStyles sFpsStyle = GameBase.fpsStyles.Classic;
        internal static SkinSource sSkinStyle = SkinSource.Stable2013;
    }
}
