/*
 * Renders slider bodies through the LineManager base as two stacked passes per call: a border pass
 * at 59/64 of the radius with the "StandardBorder" technique, then a translucent fill at 52/64
 * with "Standard". Because the fill is smaller, it covers all but the outer ring of the border.
 * The colour-index overloads map -1 to grey, -2 to tag and -3 to a single white "Standard" pass;
 * any other index reads the palette set by AsssignColours. DrawToTexture first moves the lines
 * into texture space and then runs the same two-pass path.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.Primitives;

namespace osu.Graphics.Renderers
{
    class ValbetraSliderRendererDX11 : LineManager, ISliderRenderer, ILineRenderer, System.IDisposable
    {
        // fields
        private List<Color> m_colours;
        private Color m_tag;
        private Color m_grey;
        private Color m_border;
        private float m_default_radius;
        private float border_ratio;

        // lines shifted by the texture offset
        private readonly List<osu.Graphics.Primitives.Line> shiftedLines = new();

        /// <summary>
        /// 0.921875 is 59/64, so with radius 64 the border pass is drawn at radius 59.
        /// </summary>
        internal ValbetraSliderRendererDX11()
            : base()
        {
            // initialise variables
            border_ratio = 0.921875F;
        }

        /// <summary>
        /// Pixel-space projection with y growing downward: top is 0 and the bottom edge is the
        /// window height plus the vertical window offset.
        /// </summary>
        protected override Matrix LineProjectionMatrix => Matrix.CreateOrthographicOffCenter(0, GameBase.WindowWidth, GameBase.WindowHeight + GameBase.WindowOffsetY, 0, -1, 1.5F);

        // region ISliderRenderer Members

        public List<Color> Colours { get => m_colours; set => m_colours = value; }

        public Color Tag { get => m_tag; set => m_tag = value; }

        public Color Grey { get => m_grey; set => m_grey = value; }

        public Color Border { get => m_border; set => m_border = value; }

        public float DefaultRadius { get => m_default_radius; set => m_default_radius = value; }

        public void AsssignColours(List<Color> colours, Color tag, Color grey, Color border, float default_radius)
        {
            Colours = colours;
            Tag = tag;
            Grey = grey;
            Border = border;
            DefaultRadius = default_radius;
        }
        public void DrawToTexture(List<osu.Graphics.Primitives.Line> lines, float radius, Color colour, Color border_colour, Vector2 offset)
        {
            if (lines == null || lines.Count == 0) return;
            // The list is reused and cleared on every call, so it holds only the latest shifted
            // copy; each line keeps its own radius and colour, and only its endpoints move by the
            // offset.
            shiftedLines.Clear();
            for (int i = 0; i < lines.Count; i++)
            {
                var pLine = lines[i];
                shiftedLines.Add(new(pLine.p1 - offset, pLine.p2 - offset, pLine.radius, pLine.color));
            }
            Draw(shiftedLines, null, radius, colour, border_colour);
        }

        public void Draw(List<osu.Graphics.Primitives.Line> lines, osu.Graphics.Primitives.Line prev, float radius, Color colour, Color border_colour)
        {
            // Border first, fill second: the fill at 52/64 of the radius is drawn over the border
            // at 59/64, leaving a ring of 7/64 of the radius visible, which is 52 to 59 for radius
            // 64. Fill alpha is 64 with frosted sliders, else 180.
            Color drawnBorderColour = ConfigManager.sMatchSliderBorderToHitcircleColour ? colour : border_colour;
            Color fillColour = new Color(colour.R, colour.G, colour.B, (byte)(ConfigManager.sFrostedSliders ? 64 : 180));
            Draw(lines, radius * border_ratio, drawnBorderColour, 0, "StandardBorder", true);
            Draw(lines, radius * (52F / 64F), fillColour, 0, "Standard", true);
        }
        public override void Draw(List<osu.Graphics.Primitives.Line> lines, osu.Graphics.Primitives.Line prev, float radius, Color colour)
        {
            Draw(lines, prev, radius, colour, m_border);
        }

        public void Draw(List<osu.Graphics.Primitives.Line> lines, osu.Graphics.Primitives.Line prev, float radius, int colour_index)
        {
            // -3 draws one white pass at the full, unscaled radius with no border.
            if (colour_index == -3)
                Draw(lines, radius, Color.White, 0, "Standard", true);
            else
            {
                Color c;
                if (colour_index == -1)
                    c = m_grey;
                else if (colour_index == -2)
                    c = m_tag;
                else
                    c = m_colours[colour_index];

                Draw(lines, prev, radius, c, m_border);
            }
        }
        public void Draw(List<osu.Graphics.Primitives.Line> lines, osu.Graphics.Primitives.Line prev, float radius, int colour_index, Color border_colour)
        {
            if (colour_index == -3)
                Draw(lines, radius, Color.White, 0, "Standard", true);
            else
            {
                if (colour_index == -1)
                    Draw(lines, prev, radius, m_grey, border_colour);
                else if (colour_index == -2)
                    Draw(lines, prev, radius, m_tag, border_colour);
                else Draw(lines, prev, radius, m_colours[colour_index], border_colour);
            }
        }
        // endregion
    }
}
