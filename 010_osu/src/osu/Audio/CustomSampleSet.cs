/*
 * The custom sample index of a timing point; taiko maps use index 1 for drum and 2 for kat sounds.
 */
namespace osu.Audio
{
    public enum CustomSampleSet
    {
        Drum = 1,
        Kat = 2
    }
}
