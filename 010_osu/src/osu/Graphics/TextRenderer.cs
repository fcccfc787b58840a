/*
 * Renders a string with GDI+ into a 32-bit ARGB bitmap and uploads its pixels into an XNA texture
 * for drawing in the game. A screen-based Graphics object measures the text first, a bitmap of
 * that size is created, and optional background, border, shadow and text are drawn onto it in that
 * order. The pixel bytes are then copied into the texture, and the texture size is reported back
 * through measured.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using osu.Helpers;
using osu.Audio;
using System.Runtime.InteropServices;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Rectangle = System.Drawing.Rectangle;

namespace osu.Graphics
{
    static class TextRenderer
    {
        internal static Texture2D CreateText(string text, float size, Vector2 restrictBounds, Color color, bool shadow, bool bold, Alignment alignment, bool forceAa, out Vector2 measured, Color background, Color border, int borderWidth)
        {
            SizeF s;


            StringFormat sf = new StringFormat();

            // Size is in the font's default unit (points), and bold is the only style this method
            // can apply.
            System.Drawing.Font f = new System.Drawing.Font("Tahoma", size, bold ? FontStyle.Bold : 0);

            switch (alignment)
            {
                case Alignment.Left:
                case Alignment.LeftFixed:
                    sf.Alignment = StringAlignment.Near;
                    break;
                case Alignment.Centre:
                    sf.Alignment = StringAlignment.Center;
                    break;
                case Alignment.Right:
                    sf.Alignment = StringAlignment.Far;
                    break;
                default:
                    break;
            }

            // A Graphics on the null window handle (the desktop) is used only for measuring, since
            // the bitmap size is not known until MeasureString returns.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);

            // A non-zero restrictBounds wraps and aligns the text inside that box, while a zero
            // vector measures it as unwrapped text.
            if (restrictBounds != Vector2.Zero)
                s = g.MeasureString(text, f, new SizeF(restrictBounds.X, restrictBounds.Y), sf);
            else
                s = g.MeasureString(text, f);

            // Only Left alignment takes its width from the text, adding 1 to cover the fractional
            // part, so 120.4 by 15.2 becomes 121 by 16. Other alignments use the full
            // restrictBounds width.
            int iWidth = (int)(alignment == Alignment.Left ? (s.Width + 1) : restrictBounds.X);
            int iHeight = (int)(s.Height + 1);


            Bitmap b = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppArgb);
            g.Dispose();
            g = System.Drawing.Graphics.FromImage(b);

            g.TextRenderingHint = forceAa ? System.Drawing.Text.TextRenderingHint.AntiAlias : System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;

            Brush bu = new SolidBrush(GeneralHelper.CConvert(color));

            // Without a background, the new ARGB bitmap stays fully transparent behind the text.
            if (background != Color.TransparentWhite)
                g.Clear(GeneralHelper.CConvert(background));

            if (border != Color.TransparentWhite)
                using (Pen p = new Pen(GeneralHelper.CConvert(border), borderWidth))
                    g.DrawRectangle(p, new Rectangle(0, 0, iWidth - borderWidth, iHeight - borderWidth));

            if (restrictBounds != Vector2.Zero)
            {
                // The black shadow is drawn one pixel down and right before the main text, so the
                // text covers it.
                if (shadow)
                    g.DrawString(text, f, Brushes.Black, new System.Drawing.RectangleF(1, 1, restrictBounds.X, restrictBounds.Y), sf);
                g.DrawString(text, f, bu, new System.Drawing.RectangleF(0, 0, restrictBounds.X, restrictBounds.Y), sf);
            }
            else
            {
                if (shadow)
                    g.DrawString(text, f, Brushes.Black, 1, 1);
                g.DrawString(text, f, bu, 0, 0);
            }


            Texture2D t = new Texture2D(GameBase.graphics.GraphicsDevice, iWidth, iHeight, 1, ResourceUsage.None, SurfaceFormat.Color);


            BitmapData bd = b.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly, b.PixelFormat);
            // For 32 bits per pixel the stride is width × 4, so the copy holds exactly one
            // texture's worth of bytes.
            int iSize = bd.Stride * b.Height;
            byte[] bytes = new byte[iSize];

            System.Runtime.InteropServices.Marshal.Copy(bd.Scan0, bytes, 0, iSize);
            t.SetData(bytes);

            b.UnlockBits(bd);
            g.Dispose();
            b.Dispose();
            bu.Dispose();
            f.Dispose();
            sf.Dispose();



            // The caller receives the bitmap size, including the added pixel, rather than the raw
            // measured text size.
            measured = new Vector2(iWidth, iHeight);

            return t;
        }
    }
}
