/*
 * The tween song select moves its list with: the point reached at a time between two others.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        /// <summary>
        /// The point a tween from start to end with the given easing has reached at time, between startTime and endTime.
        /// </summary>
        internal Vector2 tweenValues(Vector2 start, Vector2 end, int time, int startTime, int endTime, EasingTypes easing)
        {
            float progress = endTime <= startTime ? 1 : MathHelper.Clamp((float)(time - startTime) / (endTime - startTime), 0, 1);
            return start + (end - start) * (float)Transformation.ApplyEasing(easing, progress);
        }
    }
}
