/*
 * The letter grade of a play, from XH (all 300s with Hidden or Flashlight) down to D; F is a failed play.
 */
namespace osu.GameplayElements.Scoring
{
    public enum Rankings
    {
        XH,
        SH,
        X,
        S,
        A,
        B,
        C,
        D,
        F
    }
}
