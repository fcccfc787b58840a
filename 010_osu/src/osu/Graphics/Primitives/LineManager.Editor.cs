/*
 * The editor's lines and boxes: a line of two points (white, no radius), lines in one colour, and a
 * filled rectangle between two corners, in window pixels.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using PrimitiveType = OpenTK.Graphics.OpenGL.PrimitiveType;

namespace osu.Graphics.Primitives
{
    public partial class Line
    {
        public Line(Vector2 p1, Vector2 p2)
            : this(p1, p2, 0, Color.White)
        {
        }
    }

    internal partial class LineManager
    {
        /// <summary>
        /// Lines are drawn straight through OpenGL: there is nothing to load.
        /// </summary>
        internal void Init(GraphicsDevice device, ContentManager content)
        {
        }

        internal void Draw(List<Line> lines, float width, Color colour, float depth, string technique)
        {
            Draw(lines, width, colour, depth, technique, false);
        }

        internal void DrawQuad(Vector2 corner1, Vector2 corner2, Color colour, float depth, string technique)
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Color4(colour.R, colour.G, colour.B, colour.A);
            GL.Begin(PrimitiveType.Quads);
            GL.Vertex2(corner1.X, corner1.Y);
            GL.Vertex2(corner2.X, corner1.Y);
            GL.Vertex2(corner2.X, corner2.Y);
            GL.Vertex2(corner1.X, corner2.Y);
            GL.End();
            GL.Enable(EnableCap.Texture2D);
        }
    }
}
