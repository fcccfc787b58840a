/*
 * The parts of a sprite manager that widgets use: adding a widget's sprites at once, and the
 * visible area and view offset of a scrollable area (the field rectangle shown, and how far its
 * content has scrolled).
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.Primitives;

namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        /// <summary>
        /// How far the content has scrolled, in field units; sprites are drawn and hit-tested this
        /// much up and to the left unless they are immune to it.
        /// </summary>
        internal Vector2 ViewOffset;

        internal bool OptimizeManyOffscreenObjects;

        /// <summary>
        /// The field rectangle the sprites are shown in; null for the whole window.
        /// </summary>
        internal RectangleF? VisibleArea;

        internal Vector2 ScrollOffset
        {
            get => ViewOffset;
            set => ViewOffset = value;
        }

        internal void Add(IEnumerable<pSprite> sprites)
        {
            AddRange(sprites);
        }

        internal void SetVisibleArea(RectangleF area)
        {
            VisibleArea = area;
        }

        /// <summary>
        /// The visible area in window pixels.
        /// </summary>
        internal RectangleF ViewRectangleScaled
        {
            get
            {
                if (VisibleArea == null)
                    return new RectangleF(0, 0, GameBase.WindowWidth, GameBase.WindowHeight);

                RectangleF area = VisibleArea.Value;
                float ratio = GameBase.WindowRatio;
                float offsetX = WidescreenAware ? 0 : GameBase.WindowWidth / 2f - 320 * ratio;
                return new RectangleF(area.X * ratio + offsetX, area.Y * ratio, area.Width * ratio, area.Height * ratio);
            }
        }

        private bool inVisibleArea(Vector2 point)
        {
            return VisibleArea == null || ViewRectangleScaled.Contains(point);
        }

        /// <summary>
        /// Limits drawing to the visible area (GL's y runs up from the bottom of the viewport).
        /// </summary>
        private void beginClip()
        {
            if (VisibleArea == null)
                return;

            RectangleF r = ViewRectangleScaled;
            GL.Enable(EnableCap.ScissorTest);
            GL.Scissor((int)r.X, (int)(OpenGl.GlControl.Viewport.Bottom - r.Bottom), (int)Math.Ceiling(r.Width), (int)Math.Ceiling(r.Height));
        }

        private void endClip()
        {
            if (VisibleArea != null)
                GL.Disable(EnableCap.ScissorTest);
        }

        internal void Clear(bool dispose)
        {
            if (dispose)
                foreach (pSprite sprite in SpriteList)
                    sprite.Dispose();
            Clear();
        }
    }
}
