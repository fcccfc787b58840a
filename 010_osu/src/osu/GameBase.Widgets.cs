/*
 * The dialog shown over the running mode, and the frame measures the widgets animate by.
 */
using osu.Graphics;
using osu.Graphics.UserInterface;

namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// One white pixel, stretched and tinted for plain boxes.
        /// </summary>
        public static new pTexture WhitePixel { get; } = pTexture.FromRawBytes(new byte[] { 255, 255, 255, 255 }, 1, 1, true);

        /// <summary>
        /// The dialog shown over everything, taking the input first; null when none is.
        /// </summary>
        internal static pDialog ActiveDialog;

        /// <summary>
        /// The frame's length in 60 fps frames.
        /// </summary>
        internal static double FrameRatio => ElapsedMilliseconds / SixtyFramesPerSecondLength;

        /// <summary>
        /// Field units per window pixel.
        /// </summary>
        internal static float WindowRatioScaleDown => 1 / WindowRatio;

        internal static bool IsActive => Form == null || Form.ContainsFocus;

        /// <summary>
        /// Brings the game's window in front of the other windows and gives it the focus.
        /// </summary>
        internal static void BringToFront()
        {
            Form?.BringToFront();
            Form?.Activate();
        }

        /// <summary>
        /// Shows the dialog over the running mode, closing the one shown before.
        /// </summary>
        internal static void ShowDialog(pDialog dialog)
        {
            ActiveDialog?.Close();
            ActiveDialog = dialog;
            dialog.Display();
        }
    }
}
