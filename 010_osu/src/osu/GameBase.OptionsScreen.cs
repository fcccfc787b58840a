using System;
using System.Windows.Forms;
using osu.Configuration;
using osu.Graphics.Sprites;

namespace osu
{
    public partial class GameBase
    {
        internal static pText fpsDisplay = new pText(string.Empty, 10, new Microsoft.Xna.Framework.Vector2(640, 470), 1, true, Microsoft.Xna.Framework.Graphics.Color.White) { OriginType = OriginTypes.BottomRight };
        internal static TimeSpan fpsElapsedTime;
        internal static int frameCounter;

        /// <summary>
        /// Set when the frame timing changes, so the next frame is not held back by the old limit.
        /// </summary>
        internal static bool FirstUpdate;

        /// <summary>
        /// Shows or hides the frame counter in the corner, keeping the setting.
        /// </summary>
        internal static void ToggleFpsDisplay()
        {
            ConfigManager.sFpsCounter.Value = !ConfigManager.sFpsCounter;
            if (ConfigManager.sFpsCounter)
            {
                spriteManagerOverlay.Add(fpsDisplay);
                fpsDisplay.Text = "Calculating...";
                fpsElapsedTime = TimeSpan.Zero;
                frameCounter = 0;
            }
            else
                spriteManagerOverlay.Remove(fpsDisplay);
        }

        /// <summary>
        /// Counts the frames drawn and shows their rate once a second while the counter is on.
        /// </summary>
        private static void updateFpsDisplay()
        {
            if (!ConfigManager.sFpsCounter)
                return;
            frameCounter++;
            fpsElapsedTime += TimeSpan.FromMilliseconds(ElapsedMilliseconds);
            if (fpsElapsedTime.TotalSeconds < 1)
                return;
            fpsDisplay.Text = $"{frameCounter / fpsElapsedTime.TotalSeconds:0} fps";
            fpsElapsedTime = TimeSpan.Zero;
            frameCounter = 0;
        }

        /// <summary>
        /// Saves the settings and starts the client again, so settings read at start take effect.
        /// </summary>
        internal static void Restart()
        {
            ConfigManager.SaveConfig();
            Application.Restart();
            Environment.Exit(0);
        }

        internal static void SetScreenSize(int width, int height)
        {
            if (Form == null)
                return;
            Form.TopLevelControl.ClientSize = new System.Drawing.Size(width, height);
            WindowWidth = width;
            WindowHeight = height;
        }

        internal static void ToggleFullscreen()
        {
            graphics.IsFullScreen = !graphics.IsFullScreen;
            if (Form?.TopLevelControl is Form window)
                window.WindowState = graphics.IsFullScreen ? FormWindowState.Maximized : FormWindowState.Normal;
        }
    }
}
