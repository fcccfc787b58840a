// Stand-in for OpenTabletDriver's plug-in API: an area of a tablet (millimetres) or a screen (pixels),
// given by its size, the position of its centre and its rotation in degrees.
using System.Globalization;
using System.Numerics;

namespace OpenTabletDriver.Plugin
{
    public class Area
    {
        public Area(float width, float height, Vector2 position, float rotation = 0)
        {
            Width = width;
            Height = height;
            Position = position;
            Rotation = rotation;
        }

        public float Width { get; set; }
        public float Height { get; set; }
        public Vector2 Position { get; set; }
        public float Rotation { get; set; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "[{0}x{1}@<{2}, {3}>:{4}°]", Width, Height, Position.X, Position.Y, Rotation);
    }
}
