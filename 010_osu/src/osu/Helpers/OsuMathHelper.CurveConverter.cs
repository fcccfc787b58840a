/*
 * The path of one Bezier curve through its control points, by repeated linear interpolation, with
 * 50 steps for each control point after the first.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.Helpers
{
    internal static partial class OsuMathHelper
    {
        internal static List<Vector2> CreateBezier(List<Vector2> control)
        {
            List<Vector2> output = new List<Vector2>();
            int steps = 50 * (control.Count - 1);
            Vector2[] work = new Vector2[control.Count];
            for (int s = 0; s <= steps; s++)
            {
                float t = steps == 0 ? 0 : s / (float)steps;
                control.CopyTo(work);
                for (int k = control.Count - 1; k > 0; k--)
                    for (int j = 0; j < k; j++)
                        work[j] = work[j] + (work[j + 1] - work[j]) * t;
                output.Add(work[0]);
            }
            return output;
        }
    }
}
