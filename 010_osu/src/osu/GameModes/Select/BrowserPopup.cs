using System.Windows.Forms;
using osu_common.Helpers;
using System.Drawing;

namespace osu.GameModes.Select
{
    internal class BrowserPopup : pForm
    {
        private WebBrowser webBrowser;

        public BrowserPopup(string url)
        {
            Text = "Browser Popup";
            FormBorderStyle = FormBorderStyle.FixedDialog;

            int popupHeight = GameBase.WindowHeight - 150; 
            Size = new Size(GameBase.WindowWidth, popupHeight); 

            int screenHeight = Screen.PrimaryScreen.Bounds.Height;

            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, screenHeight - popupHeight);

            GameBase.MenuActive = true;

            webBrowser = new WebBrowser
            {
                ScriptErrorsSuppressed = true,
                ScrollBarsEnabled = true,
                Dock = DockStyle.Fill,
            };

            Controls.Add(webBrowser);

            LoadUrl(url);
        }

        public void LoadUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                webBrowser.Navigate(url);
            }
        }
    }
}
