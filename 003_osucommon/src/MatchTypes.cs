/*
 * Two kinds of match; Standard is value zero and Powerplay one.
 */
namespace osu_common
{
    public enum MatchTypes
    {
        Standard,
        Powerplay
    }
}
