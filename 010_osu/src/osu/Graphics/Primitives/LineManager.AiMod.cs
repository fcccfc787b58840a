/*
 * One line in one colour, for AiMod reports.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Primitives
{
    internal partial class LineManager
    {
        internal void DrawLine(Line line, float width, Color colour)
        {
            Draw(new List<Line> { line }, width, colour, 0, "Standard");
        }
    }
}
