/*
 * What the textured slider renderers ask of a line: the transform that turns a piece drawn along the x axis
 * from the origin into one along the line, at its start (WorldMatrix) or at its end (EndWorldMatrix).
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.Primitives
{
    public partial class Line
    {
        public Matrix WorldMatrix() => Matrix.CreateRotationZ(theta) * Matrix.CreateTranslation(p1.X, p1.Y, 0);

        public Matrix EndWorldMatrix() => Matrix.CreateRotationZ(theta) * Matrix.CreateTranslation(p2.X, p2.Y, 0);
    }
}
