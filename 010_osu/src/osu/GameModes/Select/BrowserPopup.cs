/*
 * A fixed-border window that hosts an embedded browser docked to fill it. It is placed along the
 * bottom of the primary screen and loads the given address on creation.
 */
using System.Windows.Forms;
using osu_common.Helpers;
using System.Drawing;
using osu.Helpers.Forms;

namespace osu.GameModes.Select
{
    internal class BrowserPopup : pForm
    {
        private dBrowser webBrowser;

        public BrowserPopup(string url)
        {
            Text = "Browser Popup";
            FormBorderStyle = FormBorderStyle.FixedDialog;

            // For a 768-high window the popup is 618 high. On a 1080-high screen its top then sits
            // at 462, so its bottom meets the screen bottom.
            int popupHeight = GameBase.WindowHeight - 150; 
            Size = new Size(GameBase.WindowWidth, popupHeight); 

            int screenHeight = Screen.PrimaryScreen.Bounds.Height;

            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, screenHeight - popupHeight);

            GameBase.MenuActive = true;

            webBrowser = new dBrowser(this, null, Microsoft.Xna.Framework.Vector2.Zero, Microsoft.Xna.Framework.Vector2.Zero)
            {
                Dock = DockStyle.Fill,
            };

            Controls.Add(webBrowser);

            LoadUrl(url);
        }

        /// <summary>
        /// Null or empty addresses are ignored, leaving the browser on whatever it already shows.
        /// </summary>
        public void LoadUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                webBrowser.Load(url);
            }
        }
    }
}
