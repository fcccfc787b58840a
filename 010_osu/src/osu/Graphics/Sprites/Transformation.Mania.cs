/*
 * Transformations sorted by when they start (then end), and a tween of a sprite's clip rectangle.
 */
using System;
using osu.Graphics.Primitives;

namespace osu.Graphics.Sprites
{
    public partial class Transformation : IComparable<Transformation>
    {
        internal RectangleF StartRectangle;
        internal RectangleF EndRectangle;

        internal Transformation(RectangleF startRectangle, RectangleF endRectangle, int time1, int time2, EasingTypes easing = EasingTypes.None)
        {
            Type = TransformationType.ClipRectangle;
            StartRectangle = startRectangle;
            EndRectangle = endRectangle;
            Time1 = time1;
            Time2 = time2;
            Easing = easing;
        }

        internal RectangleF CurrentRectangle(float progress)
        {
            return new RectangleF(StartRectangle.X + (EndRectangle.X - StartRectangle.X) * progress, StartRectangle.Y + (EndRectangle.Y - StartRectangle.Y) * progress,
                StartRectangle.Width + (EndRectangle.Width - StartRectangle.Width) * progress, StartRectangle.Height + (EndRectangle.Height - StartRectangle.Height) * progress);
        }

        public int CompareTo(Transformation other)
        {
            int c = Time1.CompareTo(other.Time1);
            return c != 0 ? c : Time2.CompareTo(other.Time2);
        }
    }
}
