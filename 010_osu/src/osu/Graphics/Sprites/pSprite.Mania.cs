/*
 * What the mania stage asks of its sprites: drawing flipped upside down, a height of its own (a hold's
 * body is as long as the hold), a drawn area the texture's size does not reset, a texture meant to repeat
 * over that area (drawn stretched here), and a clip: the part of the field (window field units) outside
 * which the sprite is not drawn, within its manager's visible area.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.Primitives;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        internal bool DrawDimensionsManualOverride;
        internal bool WrapTexture;
        internal RectangleF? ClipRectangle;

        private int? height;

        internal bool FlipVertical
        {
            get => (SpriteEffect & SpriteEffects.FlipVertically) > 0;
            set => SpriteEffect = value ? SpriteEffect | SpriteEffects.FlipVertically : SpriteEffect & ~SpriteEffects.FlipVertically;
        }

        internal int Height
        {
            get => height ?? texture?.Height ?? 0;
            set => height = value;
        }

        private void beginClip(SpriteManager manager)
        {
            if (ClipRectangle == null)
                return;
            float ratio = GameBase.WindowRatio;
            RectangleF clip = ClipRectangle.Value;
            RectangleF r = new RectangleF(clip.X * ratio, clip.Y * ratio, clip.Width * ratio, clip.Height * ratio);
            if (manager?.VisibleArea != null)
            {
                RectangleF area = manager.ViewRectangleScaled;
                r = RectangleF.FromLTRB(Math.Max(r.Left, area.Left), Math.Max(r.Top, area.Top), Math.Min(r.Right, area.Right), Math.Min(r.Bottom, area.Bottom));
            }
            GL.Enable(EnableCap.ScissorTest);
            GL.Scissor((int)r.X, (int)(OpenGl.GlControl.Viewport.Bottom - r.Bottom), Math.Max(0, (int)Math.Ceiling(r.Width)), Math.Max(0, (int)Math.Ceiling(r.Height)));
        }

        private void endClip(SpriteManager manager)
        {
            if (ClipRectangle == null)
                return;
            if (manager?.VisibleArea != null)
            {
                RectangleF area = manager.ViewRectangleScaled;
                GL.Scissor((int)area.X, (int)(OpenGl.GlControl.Viewport.Bottom - area.Bottom), (int)Math.Ceiling(area.Width), (int)Math.Ceiling(area.Height));
            }
            else
                GL.Disable(EnableCap.ScissorTest);
        }
    }
}
