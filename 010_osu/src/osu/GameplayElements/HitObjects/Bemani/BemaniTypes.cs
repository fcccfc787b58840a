/*
 * Conversion flags and note kinds for Bemani hit objects.
 */
namespace osu.GameplayElements.HitObjects.Bemani
{
    enum BemaniConvertType
    {
        /// <summary>
        /// Each member is a single bit, so flags combine with |; for example, ForceStack | Mirror
        /// is 1 + 256 = 257.
        /// </summary>
        None = 0,
        ForceStack = 1 << 0,
        ForceNotStack = 1 << 1,
        KeepSingle = 1 << 2,
        LowProbability = 1 << 3,
        Alternate = 1 << 4,
        ForceSigSlider = 1 << 5,
        ForceNotSlider = 1 << 6,
        Gathered = 1 << 7,
        Mirror = 1 << 8,
        Reverse = 1 << 10,
        Cycle = 1 << 11,
        Stair = 1 << 12,
        ReverseStair = 1 << 13,
        NotChange = 1 << 16
    }

    enum BemaniNoteType { Normal, Long, Special }
}
