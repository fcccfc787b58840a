/*
 * The circle through a slider's three points: its centre and radius, the angle the arc starts at,
 * the angle it sweeps, and its direction (1 anticlockwise, -1 clockwise).
 */
using Microsoft.Xna.Framework;

namespace osu.GameModes.Edit.Forms
{
    internal struct CircleArcData
    {
        public Vector2 Centre;
        public float Radius;
        public double ThetaStart;
        public double ThetaRange;
        public int Direction;
    }
}
