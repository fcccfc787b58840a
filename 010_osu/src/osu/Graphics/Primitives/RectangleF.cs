/*
 * A rectangle in floating-point units (field or window), as the scrollable areas and visible
 * areas of sprite managers take it.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.Primitives
{
    public struct RectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float Left => X;
        public float Top => Y;
        public float Right => X + Width;
        public float Bottom => Y + Height;

        public static RectangleF FromLTRB(float left, float top, float right, float bottom) => new RectangleF(left, top, right - left, bottom - top);

        public bool Contains(float x, float y) => x >= X && x < Right && y >= Y && y < Bottom;

        public bool Contains(Vector2 point) => Contains(point.X, point.Y);

        public static RectangleF operator /(RectangleF r, float divisor) => new RectangleF(r.X / divisor, r.Y / divisor, r.Width / divisor, r.Height / divisor);
    }
}
