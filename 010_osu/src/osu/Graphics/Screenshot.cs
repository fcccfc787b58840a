using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using OpenTK.Graphics.OpenGL;
using osu.Configuration;
using osu.Graphics.Notifications;

namespace osu.Graphics
{
    /// <summary>
    /// Saves what the window shows into the Screenshots folder, in the format the options choose.
    /// </summary>
    internal static class Screenshot
    {
        /// <param name="share">Asks for the picture to be shared online; the client has no upload service, so it is only saved.</param>
        internal static void TakeScreenshot(bool share)
        {
            int width = GameBase.WindowWidth, height = GameBase.WindowHeight;
            using (Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                GL.ReadPixels(0, 0, width, height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                bitmap.UnlockBits(data);
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);

                bool jpg = ConfigManager.sScreenshotFormat == ImageFileFormat.Jpg;
                Directory.CreateDirectory("Screenshots");
                string path = Path.Combine("Screenshots", $"screenshot{DateTime.Now:yyyyMMddHHmmssfff}.{(jpg ? "jpg" : "png")}");
                bitmap.Save(path, jpg ? ImageFormat.Jpeg : ImageFormat.Png);
                NotificationManager.ShowMessage("Saved screenshot to " + path);
            }
        }
    }
}
