using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace osu.Graphics
{
    /// <summary>
    /// Turns AARRGGBB pixel arrays into textures and picture files.
    /// </summary>
    internal static class PixelIconTextureFactory
    {
        internal static pTexture CreateTextureFromPixels(uint[] pixels, int w, int h)
        {
            byte[] bgra = new byte[w * h * 4];
            System.Buffer.BlockCopy(pixels, 0, bgra, 0, bgra.Length);
            return pTexture.FromRawBytes(bgra, w, h, true);
        }

        /// <summary>
        /// Saves the pixels, scaled with hard edges to a square of <paramref name="size"/> when given; JPEG takes the quality (0-100).
        /// </summary>
        internal static void SavePixels(uint[] pixels, int w, int h, string path, ImageFormat format, int? size, int quality)
        {
            using (Bitmap bitmap = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                        bitmap.SetPixel(x, y, Color.FromArgb((int)pixels[x + y * w]));

                using (Bitmap scaled = new Bitmap(size ?? w, size ?? h, PixelFormat.Format32bppArgb))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(scaled))
                    {
                        g.InterpolationMode = InterpolationMode.NearestNeighbor;
                        g.PixelOffsetMode = PixelOffsetMode.Half;
                        g.DrawImage(bitmap, 0, 0, scaled.Width, scaled.Height);
                    }

                    if (format.Guid == ImageFormat.Jpeg.Guid)
                    {
                        ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                        using (EncoderParameters parameters = new EncoderParameters(1))
                        {
                            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                            scaled.Save(path, codec, parameters);
                        }
                    }
                    else
                        scaled.Save(path, format);
                }
            }
        }
    }
}
