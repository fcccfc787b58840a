/*
 * Extends line drawing with slider overloads that add a border colour or choose a colour by int
 * index.
 */
using Microsoft.Xna.Framework;
using osu.Graphics.Primitives;
using System;
using System.Collections.Generic;

using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics.Renderers
{
    internal interface ISliderRenderer : ILineRenderer, IDisposable
    {
        void AsssignColours(List<Color> colours, Color tag, Color @grey, Color border, float default_radius);
        void Draw(List<Line> lines, Line prev, float radius, Color colour, Color border_colour);
        /// <summary>
        /// These overloads take an int colour_index in place of a Color; AsssignColours is the only
        /// member here that supplies a colour list.
        /// </summary>
        void Draw(List<Line> lines, Line prev, float radius, int colour_index);
        void Draw(List<Line> lines, Line prev, float radius, int colour_index, Color border_colour);
    }
}
