/*
 * A ring that fills clockwise from twelve o'clock as Progress goes from 0 to 1, drawn straight through OpenGL.
 * Position is the centre and Radius, LineWidth and GlowWidth the sizes in the standard 640x480 field, all
 * multiplied by Scale. The glow is a band of GlowColour around the ring fading outwards; the feather softens
 * the ring's edges over one window pixel. Alpha fades the whole of it. Update rebuilds the ring's outline for
 * the current progress, and Reinitialize after the window's scale changed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using PrimitiveType = OpenTK.Graphics.OpenGL.PrimitiveType;

namespace osu.Graphics.UserInterface
{
    internal class CircularProgressBar
    {
        internal Color Colour = Color.White;
        internal Color GlowColour = Color.White;
        internal float Radius;
        internal float LineWidth;
        internal float GlowWidth;
        internal bool DrawGlow;
        internal bool DrawFeather;
        internal float Progress;
        internal float Alpha = 1;
        internal Vector2 Position;
        internal float Scale = 1;

        private readonly List<Vector2> outline = new List<Vector2>();
        private float builtProgress = -1;
        private float builtRatio;

        internal void Update()
        {
            if (builtProgress == Progress && builtRatio == GameBase.WindowRatio)
                return;

            builtProgress = Progress;
            builtRatio = GameBase.WindowRatio;
            outline.Clear();

            int segments = Math.Max(1, (int)Math.Ceiling(Progress * 128));
            for (int i = 0; i <= segments; i++)
            {
                double angle = Progress * Math.PI * 2 * i / segments;
                outline.Add(new Vector2((float)Math.Sin(angle), -(float)Math.Cos(angle)));
            }
        }

        internal void Reinitialize()
        {
            builtProgress = -1;
            Update();
        }

        internal void Draw()
        {
            if (Alpha <= 0 || Progress <= 0 || outline.Count < 2)
                return;

            float ratio = GameBase.WindowRatio * Scale;
            Vector2 centre = Position * GameBase.WindowRatio;
            float inner = (Radius - LineWidth / 2) * ratio;
            float outer = (Radius + LineWidth / 2) * ratio;
            float feather = DrawFeather ? 1 : 0;

            GL.Disable(EnableCap.Texture2D);
            if (DrawGlow)
                band(centre, outer, outer + GlowWidth * ratio, GlowColour, 1, 0);
            band(centre, inner + feather, outer - feather, Colour, 1, 1);
            if (DrawFeather)
            {
                band(centre, inner, inner + feather, Colour, 0, 1);
                band(centre, outer - feather, outer, Colour, 1, 0);
            }
            GL.Enable(EnableCap.Texture2D);
        }

        /// <summary>
        /// The ring between two radii, its colour's alpha going from alphaInner to alphaOuter across it.
        /// </summary>
        private void band(Vector2 centre, float from, float to, Color colour, float alphaInner, float alphaOuter)
        {
            GL.Begin(PrimitiveType.TriangleStrip);
            foreach (Vector2 direction in outline)
            {
                GL.Color4(colour.R, colour.G, colour.B, (byte)(colour.A * Alpha * alphaInner));
                GL.Vertex2(centre.X + direction.X * from, centre.Y + direction.Y * from);
                GL.Color4(colour.R, colour.G, colour.B, (byte)(colour.A * Alpha * alphaOuter));
                GL.Vertex2(centre.X + direction.X * to, centre.Y + direction.Y * to);
            }
            GL.End();
        }
    }
}
