/*
 * Stand-in for the Direct3D 9 slider body renderer: Direct3D is never available here (GameBase.D3D is
 * false), so it draws nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Primitives;

namespace osu.Graphics.Renderers
{
    internal sealed class ValbetraSliderRendererD3D : ISliderRenderer
    {
        internal void Init(GraphicsDevice device, ContentManager content)
        {
        }

        public void AsssignColours(List<Color> colours, Color tag, Color grey, Color border, float default_radius)
        {
        }

        public void Draw(Line line, float radius, Color colour)
        {
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour)
        {
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour, Color border_colour)
        {
        }

        public void Draw(List<Line> lines, Line prev, float radius, int colour_index)
        {
        }

        public void Draw(List<Line> lines, Line prev, float radius, int colour_index, Color border_colour)
        {
        }

        public void Dispose()
        {
        }
    }
}
