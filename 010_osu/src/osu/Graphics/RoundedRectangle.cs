/*
 * Traces a rectangle whose corners are rounded separately. It can produce a point list drawn in
 * XNA with a stretched texture, or a System.Drawing GraphicsPath for desktop fills and outlines.
 * Both builders walk clockwise on screen from the top edge, using corners.W for the top-right arc,
 * X for bottom-right, Y for bottom-left and Z for top-left. Each component is a radius, doubled
 * and truncated to an int diameter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Color = Microsoft.Xna.Framework.Graphics.Color;

namespace osu.Graphics
{
    public class RoundedRectangle
    {
        public static List<Vector2>CreateRoundedRectanglePath(Rectangle r, Vector4 corners)
        {
            List<Vector2> path = new List<Vector2>();

            // A radius under 0.5 truncates to diameter 0 (0.4 * 2 = 0.8 becomes 0), so no arc
            // points are added and that corner stays square; a radius of 4.7 gives diameter 9.
            int diameter = (int)(corners.W * 2);
            path.Add(new Vector2(r.Left + diameter, r.Top));
            path.Add(new Vector2(r.Right - diameter, r.Top));

            if (diameter > 0)
                AddArc(path, new Rectangle(r.Right - diameter, r.Top, diameter, diameter), -90, 90);

            diameter = (int)(corners.X * 2);

            path.Add(new Vector2(r.Right, r.Top + diameter));
            path.Add(new Vector2(r.Right, r.Bottom - diameter));

            if (diameter > 0)
                AddArc(path, new Rectangle(r.Right - diameter, r.Bottom - diameter, diameter, diameter), 0, 90);

            diameter = (int)(corners.Y * 2);

            path.Add(new Vector2(r.Right - diameter, r.Bottom));
            path.Add(new Vector2(r.Left + diameter, r.Bottom));

            if (diameter > 0)
                AddArc(path, new Rectangle(r.Left, r.Bottom - diameter, diameter, diameter), 90, 90);

            diameter = (int)(corners.Z * 2);

            path.Add(new Vector2(r.Left, r.Bottom - diameter));
            path.Add(new Vector2(r.Left, r.Top + diameter));

            if (diameter > 0)
                AddArc(path, new Rectangle(r.Left, r.Top, diameter, diameter), 180, 90);

            return path; 
        }

        /// <summary>
        /// The loop is inclusive, so it adds 21 points and both end angles are kept. Angles are in
        /// degrees with y pointing down, so for rect (90, 0, 10, 10) a -90 start gives (95, 0) and
        /// a 90 degree sweep ends at (100, 5).
        /// </summary>
        private static void AddArc(List<Vector2> path, Rectangle rect, float startAngle, float sweepAngle)
        {
            int segments = 20;
            float angleStep = OsuMathHelper.ToRadians(sweepAngle) / segments;
            float currentAngle = OsuMathHelper.ToRadians(startAngle);

            for (int i = 0; i <= segments; i++)
            {
                var x = rect.X + rect.Width / 2 + (float)Math.Cos(currentAngle) * rect.Width / 2;
                var y = rect.Y + rect.Height / 2 + (float)Math.Sin(currentAngle) * rect.Height / 2;
                
                path.Add(new Vector2(x, y));
                currentAngle += angleStep;
            }
        }

        public static void DrawRoundedRectangle(SpriteBatch spriteBatch, Texture2D pixel, Rectangle rectangle, Color color, Vector4 corners, int thickness)
        {
            List<Vector2> path = CreateRoundedRectanglePath(rectangle, corners);

            // The path always holds at least eight points, so these indices are never out of
            // range; the last call joins the final point back to the first.
            for (int i = 0; i < path.Count - 1; i++)
            {
                DrawLine(spriteBatch, pixel, path[i], path[i + 1], color, thickness);
            }
            DrawLine(spriteBatch, pixel, path[path.Count - 1], path[0], color, thickness);
        }

        public static void FillRoundedRectangle(System.Drawing.Graphics graphics, System.Drawing.Rectangle rectangle, System.Drawing.Brush brush, Vector4 corners)
        {
            // The GraphicsPath holds GDI+ resources and is disposed as soon as the fill returns.
            using (var path = RoundedPath(rectangle, corners))
                graphics.FillPath(brush, path);
        }

        public static void DrawRoundedRectangle(System.Drawing.Graphics graphics, System.Drawing.Rectangle rectangle, Pen pen, Vector4 corners)
        {
            using (var path = RoundedPath(rectangle, corners))
                graphics.DrawPath(pen, path);
        }

        /// <summary>
        /// GDI+ joins each new line or arc to the end of the previous segment in the open figure,
        /// and CloseFigure adds the final edge back to the start.
        /// </summary>
        private static GraphicsPath RoundedPath(System.Drawing.Rectangle r, Vector4 corners)
        {
            GraphicsPath path = new GraphicsPath();

            int diameter = (int)(corners.W * 2);
            path.AddLine(r.Left + diameter, r.Top, r.Right - diameter, r.Top);
            if (diameter > 0)
                path.AddArc(new System.Drawing.Rectangle(r.Right - diameter, r.Top, diameter, diameter), -90, 90);

            diameter = (int)(corners.X * 2);
            path.AddLine(r.Right, r.Top + diameter, r.Right, r.Bottom - diameter);
            if (diameter > 0)
                path.AddArc(new System.Drawing.Rectangle(r.Right - diameter, r.Bottom - diameter, diameter, diameter), 0, 90);

            diameter = (int)(corners.Y * 2);
            path.AddLine(r.Right - diameter, r.Bottom, r.Left + diameter, r.Bottom);
            if (diameter > 0)
                path.AddArc(new System.Drawing.Rectangle(r.Left, r.Bottom - diameter, diameter, diameter), 90, 90);

            diameter = (int)(corners.Z * 2);
            path.AddLine(r.Left, r.Bottom - diameter, r.Left, r.Top + diameter);
            if (diameter > 0)
                path.AddArc(new System.Drawing.Rectangle(r.Left, r.Top, diameter, diameter), 180, 90);

            path.CloseFigure();
            return path;
        }
        /// <summary>
        /// Stretches the texture over a rectangle as long as the segment and thickness pixels tall,
        /// rotated about its top-left corner. The thickness therefore lies to one side of the line,
        /// not centred on it. For example, (0, 0) to (0, 10) gives length 10 and angle pi/2, and
        /// all values are truncated to ints.
        /// </summary>
        private static void DrawLine(SpriteBatch spriteBatch, Texture2D pixel, Vector2 start, Vector2 end, Color color, int thickness)
        {
            Vector2 edge = end - start;
            float angle = (float)Math.Atan2(edge.Y, edge.X);

            spriteBatch.Draw(pixel, new Rectangle((int)start.X, (int)start.Y, (int)edge.Length(), thickness), null, color, angle, new Vector2(0, 0), SpriteEffects.None, 0f);
        }
    }
}
