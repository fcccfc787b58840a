/*
 * Reads an image file into a new TextureGl, flipped vertically by default, by copying its pixels
 * as 32-bit BGRA bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using osu.Graphics;
using osu.Graphics.OpenGl; // TextureGl
using OpenTK.Graphics.OpenGL; // OpenTK PixelFormat, GL enums

namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    internal static class TextureGlLoader
    {
        public static TextureGl LoadFromImage(string path, bool flipVertical = true)
        {
            using (Bitmap image = (Bitmap)Bitmap.FromFile(path))
            {
                if (flipVertical)
                {
                    // Rotating 180 degrees and then mirroring in X amounts to a vertical flip, so
                    // the file's top row ends up last in the buffer.
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                }

                Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
                // Format32bppArgb stores each pixel as B, G, R, A bytes in memory, which is why
                // the upload uses Bgra. At 4 bytes per pixel, the stride is width times 4, so the
                // copy holds no row padding.
                BitmapData data = image.LockBits(rect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                try
                {
                    int sizeBytes = Math.Abs(data.Stride) * data.Height;
                    byte[] pixelData = new byte[sizeBytes];
                    Marshal.Copy(data.Scan0, pixelData, 0, sizeBytes);

                    TextureGl tex = new TextureGl(image.Width, image.Height);
                    tex.SetData(pixelData, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra);
                    return tex;
                }
                finally
                {
                    image.UnlockBits(data);
                }
            }
        }
    }
}
