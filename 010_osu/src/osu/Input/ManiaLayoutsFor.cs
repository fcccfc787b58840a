/*
 * Mania layout kinds; LengthOfEnum stays last so its value, 2, counts them.
 */
namespace osu.Input
{
    enum ManiaLayoutsFor
    {
        Normal,
        Split,
        LengthOfEnum
    }
}
