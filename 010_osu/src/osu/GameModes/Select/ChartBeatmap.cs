/*
 * Chart entry pairing a map set id with a pass flag.
 */
namespace osu.GameModes.Select
{
    internal sealed class ChartBeatmap
    {
        public int beatmapset_id;
        public bool passed;
    }
}
