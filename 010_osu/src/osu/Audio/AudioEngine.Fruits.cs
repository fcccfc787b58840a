/*
 * The slider tick sound as the fruits mode's droplets play it.
 */
namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        internal const string s_SliderTick = @"normal-slidertick";
    }
}
