/*
 * Draws coloured vertices in window pixels through OpenGL: Begin names how they join (lines, a strip,
 * triangles), AddVertex adds one, End draws them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using PrimitiveType = OpenTK.Graphics.OpenGL.PrimitiveType;
using XnaPrimitiveType = Microsoft.Xna.Framework.Graphics.PrimitiveType;

namespace osu.Graphics.Primitives
{
    internal class PrimitiveBatch
    {
        private readonly List<KeyValuePair<Vector2, Color>> vertices = new List<KeyValuePair<Vector2, Color>>();
        private XnaPrimitiveType type;

        internal void Begin(XnaPrimitiveType primitiveType)
        {
            type = primitiveType;
            vertices.Clear();
        }

        internal void AddVertex(Vector2 position, Color colour)
        {
            vertices.Add(new KeyValuePair<Vector2, Color>(position, colour));
        }

        internal void End()
        {
            if (vertices.Count == 0 || !GameBase.OGL || GameBase.GlControl == null)
                return;

            GL.Disable(EnableCap.Texture2D);
            GL.Begin(type == XnaPrimitiveType.LineList ? PrimitiveType.Lines : type == XnaPrimitiveType.LineStrip ? PrimitiveType.LineStrip :
                type == XnaPrimitiveType.TriangleStrip ? PrimitiveType.TriangleStrip : type == XnaPrimitiveType.TriangleFan ? PrimitiveType.TriangleFan :
                type == XnaPrimitiveType.PointList ? PrimitiveType.Points : PrimitiveType.Triangles);
            foreach (KeyValuePair<Vector2, Color> v in vertices)
            {
                GL.Color4(v.Value.R, v.Value.G, v.Value.B, v.Value.A);
                GL.Vertex2(v.Key.X, v.Key.Y);
            }
            GL.End();
            GL.Enable(EnableCap.Texture2D);
            vertices.Clear();
        }
    }
}
