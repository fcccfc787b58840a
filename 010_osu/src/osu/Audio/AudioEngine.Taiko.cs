/*
 * The drum sounds of the taiko mode: the current sample set's hit normal (a don) and whistle (a kat).
 */
namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        internal static string s_HitNormal => CurrentSampleSet.ToString().ToLowerInvariant() + @"-hitnormal";

        internal static string s_HitWhistle => CurrentSampleSet.ToString().ToLowerInvariant() + @"-hitwhistle";
    }
}
