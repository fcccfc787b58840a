/*
 * The beats in a bar of a timing section; the value is that count.
 */
namespace osu.Audio
{
    internal enum TimeSignatures
    {
        SimpleTriple = 3,
        SimpleQuadruple = 4
    }
}
