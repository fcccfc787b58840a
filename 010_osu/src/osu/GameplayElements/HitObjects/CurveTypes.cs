/*
 * How a slider's control points make its path (the letter in the .osu file: C, B, L, P).
 */
namespace osu.GameplayElements.HitObjects
{
    public enum CurveTypes
    {
        Catmull,
        Bezier,
        Linear,
        PerfectCurve
    }
}
