/*
 * The path of a B-spline of a given degree through its control points: clamped, with evenly spaced
 * inner knots, so that it starts at the first point and ends at the last. Evaluated by de Boor's
 * algorithm at 50 steps per control point.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.Helpers
{
    internal static class PathApproximator
    {
        internal static List<Vector2> ApproximateBSpline(List<Vector2> control, int degree)
        {
            List<Vector2> output = new List<Vector2>();
            int n = control.Count;
            if (n == 0)
                return output;
            int p = Math.Max(1, Math.Min(degree, n - 1));
            if (n == 1)
            {
                output.Add(control[0]);
                return output;
            }

            // Knots: p+1 zeros, the inner ones evenly spaced, p+1 ones.
            double[] knots = new double[n + p + 1];
            for (int i = 0; i < knots.Length; i++)
                knots[i] = i <= p ? 0 : i >= n ? 1 : (double)(i - p) / (n - p);

            int steps = 50 * n;
            Vector2[] d = new Vector2[p + 1];
            for (int s = 0; s <= steps; s++)
            {
                double t = (double)s / steps;
                int k = p;
                while (k < n - 1 && t >= knots[k + 1])
                    k++;
                for (int j = 0; j <= p; j++)
                    d[j] = control[j + k - p];
                for (int r = 1; r <= p; r++)
                    for (int j = p; j >= r; j--)
                    {
                        double span = knots[j + 1 + k - r] - knots[j + k - p];
                        float a = span == 0 ? 0 : (float)((t - knots[j + k - p]) / span);
                        d[j] = (1 - a) * d[j - 1] + a * d[j];
                    }
                output.Add(d[p]);
            }
            return output;
        }
    }
}
