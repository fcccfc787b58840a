/*
 * How a transformation moves from its start value to its end value over its time span.
 */
namespace osu.Graphics.Sprites
{
    public enum EasingTypes
    {
        None,
        In,
        Out,
        InOutCubic,
        InExpo,
        OutCirc,
        OutElastic,
        OutElasticHalf,
        OutElasticQuarter
    }
}
