/*
 * A straight line between two points, with its length (rho), angle (theta), radius and colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Primitives
{
    public partial class Line
    {
        public Vector2 p1;
        public Vector2 p2;
        public float rho;
        public float theta;
        public float radius;
        public Color color;

        public Line(Vector2 p1, Vector2 p2, float radius, Color color)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.radius = radius;
            this.color = color;
            Recalc();
        }

        public void Recalc()
        {
            Vector2 diff = p2 - p1;
            rho = diff.Length();
            theta = (float)Math.Atan2(diff.Y, diff.X);
        }
    }
}
