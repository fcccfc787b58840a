using System.Windows.Forms;

namespace osu.Helpers
{
    /// <summary>
    /// A message box that stays above the game window, also when the game runs full screen.
    /// </summary>
    internal static class TopMostMessageBox
    {
        internal static DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            using (Form owner = new Form { TopMost = true })
                return MessageBox.Show(owner, text, caption, buttons);
        }
    }
}
