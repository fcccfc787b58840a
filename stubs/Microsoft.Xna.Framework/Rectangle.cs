// Stand-in for the XNA framework: Rectangle, an integer axis-aligned rectangle.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public static Rectangle Empty => new Rectangle();

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Left => X;
        public int Right => X + Width;
        public int Top => Y;
        public int Bottom => Y + Height;

        public bool Contains(int x, int y) => X <= x && x < Right && Y <= y && y < Bottom;

        public bool Contains(Point value) => Contains(value.X, value.Y);

        public bool Intersects(Rectangle value) => value.X < Right && X < value.Right && value.Y < Bottom && Y < value.Bottom;

        public static bool operator ==(Rectangle a, Rectangle b) => a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
        public static bool operator !=(Rectangle a, Rectangle b) => !(a == b);

        public bool Equals(Rectangle other) => this == other;
        public override bool Equals(object obj) => obj is Rectangle other && Equals(other);
        public override int GetHashCode() => X ^ (Y * 397) ^ (Width * 7919) ^ (Height * 104729);

        public override string ToString() =>
            string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Width:{2} Height:{3}}}", X, Y, Width, Height);
    }
}
