/*
 * The program's immediate-mode GL calls in their C form (glBegin with a GL primitive number and the
 * vertices and colours between it and glEnd), handed on to OpenTK in the window's context. The shapes are
 * plain colour: texturing is off from glBegin (sprites turn it on again as they draw).
 */
using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.OpenGl
{
    internal static class Gl
    {
        internal static void glBegin(uint mode)
        {
            GlControl.Texturing = false;
            GL.Begin((PrimitiveType)mode);
        }

        internal static void glColor4ub(byte r, byte g, byte b, byte a) => GL.Color4(r, g, b, a);

        internal static void glVertex2d(double x, double y) => GL.Vertex2(x, y);

        internal static void glEnd() => GL.End();
    }
}
