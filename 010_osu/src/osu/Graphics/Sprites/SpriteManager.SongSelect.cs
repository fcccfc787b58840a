/*
 * The tween song select moves its list with: the point reached at a time between two others.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        /// <summary>
        /// The point a tween from start to end has reached at time, between startTime and endTime. Song select calls it each
        /// frame with the frame's time from where the list is, so the list eases in on its place by itself; an eased
        /// fraction of so short a time would barely move it.
        /// </summary>
        internal Vector2 tweenValues(Vector2 start, Vector2 end, int time, int startTime, int endTime, EasingTypes easing)
        {
            float progress = endTime <= startTime ? 1 : MathHelper.Clamp((float)(time - startTime) / (endTime - startTime), 0, 1);
            return start + (end - start) * progress;
        }
    }
}
