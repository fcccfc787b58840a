/*
 * Star-rating result codes stored in one byte, plus which calculator produced a rating.
 */
namespace osu.GameplayElements.Beatmaps.Calculation
{
    public enum LazerStarsError : byte
    {
        Success = 0,
        EmptyBeatmap = 1,
        FileReadError = 2,
        DllNotLoaded = 0x80,
        Failure = 0xFF
    }

    public enum StarRatingType { Unknown, Fallback, Lazer }
}
