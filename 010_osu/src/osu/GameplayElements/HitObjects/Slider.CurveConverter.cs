/*
 * What the perfect-curve converter keeps of a slider besides its points: the curve type written to
 * the beatmap (the one the path is made with) and, for a B-spline, its degree (null for others).
 */
namespace osu.GameplayElements.HitObjects
{
    public partial class Slider
    {
        internal int? BSplineDegree;

        internal CurveTypes CurveTypeSavable
        {
            get { return CurveType; }
            set { CurveType = value; }
        }
    }
}
