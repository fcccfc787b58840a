/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace osu.Helpers
{
    internal delegate void VoidDelegate();
}
