/*
 * Draws lists of lines in window pixels through OpenGL: each line in its own colour where it has one,
 * else in the colour given, at the given width.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using PrimitiveType = OpenTK.Graphics.OpenGL.PrimitiveType;

namespace osu.Graphics.Primitives
{
    internal partial class LineManager
    {
        internal void Draw(List<Line> lines, float width, Color colour, float depth, string technique, bool useLineColours)
        {
            if (lines == null || lines.Count == 0)
                return;

            GL.Disable(EnableCap.Texture2D);
            GL.LineWidth(width);
            GL.Begin(PrimitiveType.Lines);
            foreach (Line l in lines)
            {
                Color c = useLineColours && l.color.A > 0 ? l.color : colour;
                GL.Color4(c.R, c.G, c.B, c.A);
                GL.Vertex2(l.p1.X, l.p1.Y);
                GL.Vertex2(l.p2.X, l.p2.Y);
            }
            GL.End();
            GL.LineWidth(1);
            GL.Enable(EnableCap.Texture2D);
        }
    }
}
