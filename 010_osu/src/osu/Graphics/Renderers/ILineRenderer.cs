/*
 * Disposable renderer contract that draws a single line, or a list of lines along with a preceding
 * line, at a given radius and colour.
 */
using osu.Graphics.Primitives;
using System;
using System.Collections.Generic;

using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics.Renderers
{
    internal interface ILineRenderer : IDisposable
    {
        void Draw(Line line, float radius, Color colour);
        void Draw(List<Line> lines, Line prev, float radius, Color colour);
    }
}
