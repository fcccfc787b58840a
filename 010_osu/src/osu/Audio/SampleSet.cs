/*
 * The family of hit sounds a timing section or object plays: None follows the section, All applies everywhere.
 */
namespace osu.Audio
{
    public enum SampleSet
    {
        All = -1,
        None = 0,
        Normal = 1,
        Soft = 2,
        Drum = 3
    }
}
