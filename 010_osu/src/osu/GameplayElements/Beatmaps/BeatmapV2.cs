/*
 * Subclass of Beatmap whose internal constructor takes an osz2 file name.
 */
namespace osu.GameplayElements.Beatmaps
{
    public class BeatmapV2 : Beatmap
    {
        internal BeatmapV2(string osz2Filename)
        {
        }
    }
}
