/*
 * Asks the difficulty jobs for the star ratings song select shows: every map in the mode it is played in,
 * with the selected mods. Maps already rated for them are only shown again.
 */
using osu.GameplayElements.Scoring;
using osu.Jobs;

namespace osu.GameplayElements.Beatmaps
{
    public static partial class BeatmapManager
    {
        internal static void ScheduleStarRatings()
        {
            foreach (Beatmap b in Beatmaps)
                DifficultyCalculator.ScheduleJobForMap(b, b.AppropriateMode, ModManager.ModStatus);
        }
    }
}
