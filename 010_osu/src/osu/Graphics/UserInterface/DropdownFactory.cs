using Microsoft.Xna.Framework;
using osu.Configuration;
using osu_common.Helpers;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    public static class DropdownFactory
    {

        /// <summary>
        /// Wrapper to instantiate the user's preferred dropdown style or override where preferred with the first parameter
        /// </summary>
        /// <param name="style">Which dropdown to instantiate</param>
        /// <param name="spriteManager">Sprite manager to link to</param>
        /// <param name="initialText">Initial text to show in the box</param>
        /// <param name="position">Position to initially show the box at</param>
        /// <param name="width">Width of the button</param>
        /// <param name="depth">Default depth of the sprites</param>
        /// <param name="reverse">Whether to pop up or down</param>
        /// <param name="centre">Whether to align to the left bound or pass it through</param>
        /// <returns>Interface to the dropdown created</returns>
        internal static IDropdown Create(DropdownStyle style, SpriteManager spriteManager, string initialText, Vector2 position, float width = 118, float depth = 0.98f, bool reverse = false, bool centre = false)
        {
            var globalDropdownConfig = ConfigManager.sDropdownStyle;
            DropdownStyle outStyle;
            switch (style)
            {
                case DropdownStyle.ClassicPreferred:
                    outStyle = globalDropdownConfig == DropdownStyle.Disabled ? DropdownStyle.Classic : globalDropdownConfig;
                    break;
                case DropdownStyle.StablePreferred:
                    outStyle = globalDropdownConfig == DropdownStyle.Disabled ? DropdownStyle.Stable : globalDropdownConfig;
                    break;
                case DropdownStyle.StableLazerTransitionalPreferred:
                    outStyle = globalDropdownConfig == DropdownStyle.Disabled ? DropdownStyle.StableLazerTransitional : globalDropdownConfig;
                    break;
                default:
                    outStyle = style;
                    break;
            }
            switch (outStyle)
            {
                case DropdownStyle.Disabled:
                    switch (ConfigManager.sSkinStyle)
                    {
                        case SkinSource.Stable2008:
                            return new pDropdown(spriteManager, initialText, position, width, depth, reverse, centre, "Tahoma");
                        case SkinSource.Stable2013:
                            return new pDropdown2014(spriteManager, initialText, position, width, depth, reverse, centre);
                        default:
                            return new pDropdown(spriteManager, initialText, position, width, depth, reverse, centre, "Tahoma");
                    }
                case DropdownStyle.Stable:
                    return new pDropdown2014(spriteManager, initialText, position, width, depth, reverse, centre);
                case DropdownStyle.StableLazerTransitional:
                    return new pDropdown2016(spriteManager, initialText, position, width, depth, reverse, centre);
                case DropdownStyle.Classic:
                default:
                    return new pDropdown(spriteManager, initialText, position, width, depth, reverse, centre, "Tahoma");
            }
        }
    }
}
