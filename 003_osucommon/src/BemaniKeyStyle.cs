/*
 * Defines two named choices, LeftToRight and Symmetrical, for a key layout style.
 */
namespace osu_common
{
    public enum BemaniKeyStyle
    {
        LeftToRight,
        Symmetrical
    }
}
