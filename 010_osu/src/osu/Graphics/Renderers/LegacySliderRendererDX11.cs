/*
 * Draws slider bodies on the DirectX 11 path by running the same lines through two shader passes:
 * a wider border pass, then a narrower, translucent fill pass. The LineManager base receives the
 * "BlurredLine" effect and a top-left-origin orthographic projection. Palette, tag, grey and
 * border colours are stored through AsssignColours or the individual properties. The colour-index
 * Draw overloads map an index to one of those colours and forward to the Color-based Draw, which
 * derives the final colours from the current configuration.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics.DirectX11;
using osu.Graphics.Primitives;

namespace osu.Graphics.Renderers {
    internal class LegacySliderRendererDX11 : LineManager, ISliderRenderer {
        private List<Color> m_colours;
        private Color m_tag;
        private Color m_grey;
        private Color m_border;
        private float m_default_radius;

        protected override Effect LoadLineEffect(GraphicsDevice device, ContentManager content) {
            return dEffect.FromResource(device, "BlurredLine");
        }

        /// <summary>
        /// Top is 0 and bottom is WindowHeight plus WindowOffsetY, so y grows downward in pixels.
        /// With an 800x600 window and no offset, (0,0) is the top-left corner and (800,600) the
        /// bottom-right.
        /// </summary>
        protected override Matrix LineProjectionMatrix {
            get {
                return Matrix.CreateOrthographicOffCenter(0f, GameBase.WindowWidth, GameBase.WindowHeight + GameBase.WindowOffsetY, 0f, -1f, 1.5f);
            }
        }

        public List<Color> Colours {
            get { return m_colours; }

            set {
                m_colours = value;
            }
        }

        public Color Tag {
            get { return m_tag; }
            set {
                m_tag = value;
            }
        }

        public Color Grey {
            get { return m_grey; }
            set {
                m_grey = value;
            }
        }

        public Color Border {
            get { return m_border; }
            set {
                m_border = value;
            }
        }

        public float DefaultRadius {
            get { return m_default_radius; }
            set {
                m_default_radius = value;
            }
        }

        public void AsssignColours(List<Color> colours, Color tag, Color grey, Color border, float default_radius) {
            Colours = colours;
            Tag = tag;
            Grey = grey;
            Border = border;
            DefaultRadius = default_radius;
        }

        public void Draw(List<Line> lines, Line prev, float radius, Color colour, Color border_colour) {
            if(lines == null || lines.Count == 0) {
                return;
            }

            // Frosted sliders use alpha 64, otherwise 180. That alpha goes into the body and into
            // a border matched to the hit-circle colour, while an explicit border_colour keeps its
            // own alpha.
            Byte alpha = ConfigManager.sFrostedSliders ? (byte)64 : (byte)180;
            Color border_colour_actual = ConfigManager.sMatchSliderBorderToHitcircleColour ? new Color(colour.R, colour.G, colour.B, alpha) : border_colour;
            Color body_colour = new Color(colour.R, colour.G, colour.B, alpha);

            // Two passes: the border first, then the fill.
            DrawLegacySliderPassDx11(lines, radius * 58f / 64f, border_colour_actual, 0f, "StandardBorder", true, osu.Graphics.DirectX11.Dx11BlendMode.LegacySliderBorder);
            // The fill runs at 51/64 of the radius against the border's 58/64. With radius 64 that
            // is 51 versus 58, leaving a 7-unit ring drawn only by the border pass.
            DrawLegacySliderPassDx11(lines, radius * 51f / 64f, body_colour, 0f, "StandardLegacyFill", true, osu.Graphics.DirectX11.Dx11BlendMode.AlphaBlend);
        }

        /// <summary>
        /// This overload uses the stored border colour m_border.
        /// </summary>
        public override void Draw(List<Line> lines, Line prev, float radius, Color colour) {
            Draw(lines, prev, radius, colour, m_border);
        }

        /// <summary>
        /// Index -3 draws a single white fill at full radius with no border pass, and -1 and -2
        /// select grey and tag. Any other value indexes the palette, so an index outside it throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Draw(List<Line> lines, Line prev, float radius, int colour_index) {
            if (colour_index == -3) {
                DrawLegacySliderPassDx11(lines, radius, Color.White, 0f, "StandardLegacyFill", true, osu.Graphics.DirectX11.Dx11BlendMode.AlphaBlend);
                return;
            }

            Color colour;

            if (colour_index == -1) {
                colour = m_grey;
            } else if (colour_index == -2) {
                colour = Tag;
            } else {
                colour = m_colours[colour_index];
            }

            Draw(lines, prev, radius, colour, m_border);
        }

        /// <summary>
        /// Uses the same index mapping as the overload above, but the caller's border colour
        /// replaces m_border.
        /// </summary>
        public void Draw(List<Line> lines, Line prev, float radius, int colour_index, Color border_colour) {
            if (colour_index == -3) {
                DrawLegacySliderPassDx11(lines, radius, Color.White, 0f, "StandardLegacyFill", true, osu.Graphics.DirectX11.Dx11BlendMode.AlphaBlend);
                return;
            }

            if (colour_index == -1) {
                Draw(lines, prev, radius, m_grey, border_colour);
            } else if (colour_index == -2) {
                Draw(lines, prev, radius, this.m_tag, border_colour);
            } else {
                Draw(lines, prev, radius, this.m_colours[colour_index], border_colour);
            }
        }
    }
}
