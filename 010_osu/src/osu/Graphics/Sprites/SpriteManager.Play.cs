/*
 * The player's layers: one whose sprites all draw additively (the combo fire and bursts), and the
 * storyboard's, dimmed by Blackness (0 none, 1 black) while the play runs; a dim-immune sprite keeps its
 * colour. TweenValues gives the point a tween from start to end has reached at a time, with its easing.
 */
using System;
using Microsoft.Xna.Framework;

namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        internal bool Additive;
        internal float Blackness;

        internal static Vector2 TweenValues(Vector2 start, Vector2 end, float time, float startTime, float endTime, EasingTypes easing)
        {
            double t = endTime <= startTime ? 1 : Math.Max(0, Math.Min(1, (time - startTime) / (endTime - startTime)));
            return start + (end - start) * (float)Transformation.ApplyEasing(easing, t);
        }
    }
}
