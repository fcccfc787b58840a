/*
 * What the slider renderers built on the line manager override and call: the projection the lines are
 * drawn in (window pixels), a list of lines or one line at a radius, and disposal (it holds nothing); the DirectX 11 slider
 * meshes ask it for a projection of their own, the legacy DirectX 11 slider for its line effect and its passes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.DirectX11;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics.Primitives
{
    internal partial class LineManager : IDisposable
    {
        protected virtual Matrix LineProjectionMatrix => Matrix.CreateOrthographicOffCenter(0, GameBase.WindowWidth, GameBase.WindowHeight, 0, -1, 1);

        public virtual void Draw(List<Line> lines, Line prev, float radius, Color colour)
        {
            Draw(lines, radius, colour, 0, "Standard", true);
        }

        public void Draw(Line line, float radius, Color colour)
        {
            Draw(new List<Line> { line }, null, radius, colour);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The effect a renderer's lines are drawn with on Direct3D; the lines here are drawn through OpenGL and use none.
        /// </summary>
        protected virtual Effect LoadLineEffect(GraphicsDevice device, ContentManager content) => null;

        /// <summary>
        /// One pass of the legacy slider body on the DirectX 11 path: the lines go through the manager's one line pass,
        /// which blends as the window does, whatever the blend mode asked for.
        /// </summary>
        internal void DrawLegacySliderPassDx11(List<Line> lines, float width, Color colour, float depth, string technique, bool useLineColours, Dx11BlendMode blendMode)
        {
            Draw(lines, width, colour, depth, technique, useLineColours);
        }

        /// <summary>
        /// The projection the DirectX 11 slider meshes take instead of the screen's; nothing in the program draws them into
        /// a target of its own, so there is none.
        /// </summary>
        internal static bool TryGetDx11ProjectionOverride(out Matrix projection)
        {
            projection = Matrix.Identity;
            return false;
        }
    }
}
