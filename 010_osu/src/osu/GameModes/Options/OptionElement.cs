/*
 * The base of an element of the options list (a dropdown bound to a setting); the program's options screen
 * builds its tabs from widgets directly, so the base carries nothing of its own.
 */
namespace osu.GameModes.Options
{
    internal abstract class OptionElement
    {
    }
}
