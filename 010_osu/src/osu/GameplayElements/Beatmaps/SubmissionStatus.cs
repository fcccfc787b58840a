/*
 * Where a beatmap stands with the beatmap listing; a beatmap found only on disk is NotSubmitted.
 */
namespace osu.GameplayElements.Beatmaps
{
    public enum SubmissionStatus
    {
        Unknown,
        NotSubmitted,
        Pending,
        UpdateAvailable,
        Ranked,
        Approved,
        Loved
    }
}
