/*
 * Declares a callback type that takes one boolean and returns nothing.
 */
namespace osu.Helpers
{
    internal delegate void BoolDelegate(bool b);
}
