/*
 * Renders a string into a texture with GDI+, or only measures it. A desktop graphics context
 * supplies the DPI and the measurement. A 32-bit ARGB bitmap of that size is then painted with an
 * optional background, border, shadow and text, and its locked pixels are handed to
 * pTexture.FromRawBytes. With measureOnly set, the method stops after sizing and returns null with
 * the size in measured. Any exception yields null and a zero measurement.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Helpers;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Rectangle = System.Drawing.Rectangle;
using TextAlignment = Zallevan.Engine.Graphics.Font.TextAlignment;

namespace osu.Graphics.Renderers
{
    public static partial class NativeText
    {
        private static readonly Brush blackBrush = System.Drawing.Brushes.Black;
        /// <summary>
        /// Zero means not yet computed; the first call fills it from the screen DpiX and every
        /// later call reuses it.
        /// </summary>
        private static float dpiRatio = 0;

        internal static pTexture CreateText(string text, float size,
            Vector2 restrictBounds, Color color, bool shadow, bool bold,
            bool underline, TextAlignment alignment, bool forceAa, out Vector2 measured, Color background, Color border, int borderWidth, bool measureOnly, string fontFace)
        {
            try
            {
                // A graphics object for the desktop window, used only for the DPI and for
                // measuring, never drawn on.
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                using (StringFormat format = new StringFormat())
                {
                    //We need to compensate for some PPI differences.
                    if (dpiRatio == 0)
                        dpiRatio = 96f / g.DpiX;

                    // Font sizes are treated as 96-DPI values; at 120 DPI the ratio is 0.8, so
                    // size 12 becomes 9.6.
                    size *= dpiRatio;

                    // Null text skips all work and falls through to the zero measurement and null
                    // texture below.
                    if (text != null)
                    {
                        FontStyle fs = FontStyle.Regular;
                        if (bold) fs |= FontStyle.Bold;
                        if (underline) fs |= FontStyle.Underline;

                        switch (alignment)
                        {
                            // LeftFixed lays out like Left here, and any value not listed keeps
                            // the default Near alignment.
                            case TextAlignment.Left:
                            case TextAlignment.LeftFixed:
                                format.Alignment = StringAlignment.Near;
                                break;
                            case TextAlignment.Centre:
                                format.Alignment = StringAlignment.Center;
                                break;
                            case TextAlignment.Right:
                                format.Alignment = StringAlignment.Far;
                                break;
                        }
                        using (Font f = new Font(fontFace, size, fs))
                        {
                            SizeF sz;
                            try
                            {
                                // An empty string is swapped for one space so that a blank line
                                // still measures with a height.
                                if (text.Length == 0)
                                    text = " ";

                                // With bounds given, measurement wraps inside them using the same
                                // format later used for drawing; otherwise the text is measured
                                // unconstrained.
                                sz = restrictBounds != Vector2.Zero ? g.MeasureString(text, f, new SizeF(restrictBounds.X, restrictBounds.Y), format) : g.MeasureString(text, f);
                            }
                            catch (System.InvalidOperationException)
                            {
                                // A failed measurement reports a zero size and no texture.
                                measured = Vector2.Zero;
                                return null;
                            }

                            // Adding one after truncating keeps fractional sizes from being cut
                            // off: a width of 40.3 becomes 41.
                            int width = (int)sz.Width + 1;
                            int height = (int)sz.Height + 1;

                            // Any nonzero bound component overrides the measured size, so the
                            // texture matches the layout box even when the text is smaller or
                            // overflows.
                            if (restrictBounds.Y != 0)
                                height = (int)restrictBounds.Y;
                            if (restrictBounds.X != 0)
                                width = (int)restrictBounds.X;

                            if (measureOnly)
                            {
                                // MeasureString leaves trailing spaces out of its result with a
                                // default format, so they are counted here and added back as an
                                // estimate.
                                int spaces_front = 0;
                                int spaces_end = 0;
                                int i = 0;

                                while (i < text.Length && text[i++] == ' ')
                                    spaces_front++;
                                i = text.Length - 1;
                                // The scan stops at spaces_front, so leading spaces are never
                                // counted twice.
                                while (i >= spaces_front && text[i--] == ' ')
                                    spaces_end++;

                                // For an all-space string such as three spaces, spaces_front is 3
                                // and the second loop never runs, so all three are counted here.
                                if (spaces_front == text.Length)
                                    spaces_end += spaces_front;

                                // Each trailing space adds 5.145 * size / 12 pixels, using the
                                // DPI-scaled size; two spaces at size 12 add about 10.29.
                                measured = new Vector2(width + spaces_end * 5.145f * size / 12, height);
                                return null;
                            }

                            measured = new Vector2(width, height);

                            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                            {
                                using (System.Drawing.Graphics bitmapGraphics = System.Drawing.Graphics.FromImage(bitmap))
                                {
                                    bitmapGraphics.TextRenderingHint = forceAa ? TextRenderingHint.AntiAlias : TextRenderingHint.AntiAliasGridFit;
                                    bitmapGraphics.SmoothingMode = SmoothingMode.HighQuality;
                                    bitmapGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                                    // With a transparent background the bitmap stays fully clear,
                                    // and no border is drawn either.
                                    if (background.A > 0)
                                        bitmapGraphics.Clear(OsuMathHelper.CConvert(background));
                                    if (background.A > 0 && borderWidth > 0)
                                        using (Pen borderPen = new Pen(OsuMathHelper.CConvert(border), borderWidth))
                                            bitmapGraphics.DrawRectangle(borderPen,
                                                new Rectangle(borderWidth / 2, borderWidth / 2, width - borderWidth, height - borderWidth));

                                    using (Brush textBrush = new SolidBrush(OsuMathHelper.CConvert(color)))
                                    {
                                        if (restrictBounds != Vector2.Zero)
                                        {
                                            // The black shadow is drawn first, one pixel down and
                                            // right, so the coloured text lands on top of it.
                                            if (shadow)
                                                bitmapGraphics.DrawString(text, f, blackBrush, new RectangleF(1, 1, restrictBounds.X, restrictBounds.Y), format);
                                            bitmapGraphics.DrawString(text, f, textBrush, new RectangleF(0, 0, restrictBounds.X, restrictBounds.Y), format);
                                        }
                                        else
                                        {
                                            if (shadow)
                                                bitmapGraphics.DrawString(text, f, blackBrush, 1, 1);
                                            bitmapGraphics.DrawString(text, f, textBrush, 0, 0);
                                        }
                                    }
                                }

                                // The pixels stay locked while pTexture is built from Scan0, and
                                // they are unlocked before the bitmap is disposed.
                                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, bitmap.PixelFormat);

                                pTexture texture = pTexture.FromRawBytes(data.Scan0, width, height);

                                bitmap.UnlockBits(data);

                                return texture;
                            }
                        }
                    }

                    measured = Vector2.Zero;
                    return null;
                }
            }
            catch (Exception)
            {
                // Any failure, such as an unknown font face, gives the same null result as missing
                // text.
                measured = Vector2.Zero;
                return null;
            }
        }
    }
}
