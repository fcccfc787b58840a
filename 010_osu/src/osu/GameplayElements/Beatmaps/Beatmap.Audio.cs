/*
 * Where the song of a beatmap is previewed: a time in milliseconds, or -1 when the beatmap names none.
 */
namespace osu.GameplayElements.Beatmaps
{
    public partial class Beatmap
    {
        public int PreviewTime = -1;
    }
}
