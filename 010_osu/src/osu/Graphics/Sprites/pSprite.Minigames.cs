using System;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// Turns the sprite by the given degrees (clockwise or not) over a second, then sets it back to the angle it had.
        /// </summary>
        internal void SpinOnceAndReturn(float degrees, EasingTypes easing, bool clockwise = true)
        {
            const int duration = 1000;
            float start = CurrentRotation;
            float end = start + (clockwise ? 1 : -1) * degrees * (float)Math.PI / 180;
            int now = getClockTime();

            Transformations.RemoveAll(t => t.Type == TransformationType.Rotation);
            Transformations.Add(new Transformation(TransformationType.Rotation, start, end, now, now + duration, easing));
            Transformations.Add(new Transformation(TransformationType.Rotation, start, start, now + duration, now + duration));
        }
    

        /// <summary>
        /// Fades the colour to the target; unless forced, a fade already heading for the target (or the colour already there) is left alone.
        /// </summary>
        internal void FadeColour(Color target, int duration, bool force)
        {
            if (!force && (Transformations.Exists(t => (t.Type & TransformationType.Colour) > 0 && t.EndColour == target) || colour == target))
                return;
            FadeColour(target, duration);
        }
    

        /// <summary>
        /// Scales the sprite to the field's size (the wide field when widescreen): filling it (cropping the picture) or fitting in it.
        /// </summary>
        internal void ScaleToScreen(bool fill = false, bool widescreen = true)
        {
            if (texture == null)
                return;
            float dpi = texture.DpiScale;
            float x = (widescreen ? GameBase.WindowWidthScaled : 640f) * dpi / texture.Width;
            float y = 480f * dpi / texture.Height;
            CurrentScale = fill ? Math.Max(x, y) : Math.Min(x, y);
        }
    }
}
