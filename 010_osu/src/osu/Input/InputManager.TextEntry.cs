/*
 * Text typed into the game's window. While FullText is on and no text box has the focus, the characters
 * the window receives are written to TextBox (backspace takes the last one off); FullTextFinished ends
 * the entry and empties it.
 */
using System.Windows.Forms;
using osu.Graphics.UserInterface;

namespace osu.Input
{
    internal static partial class InputManager
    {
        internal class TextEntry
        {
            internal string Text = string.Empty;

            internal void Clear()
            {
                Text = string.Empty;
            }
        }

        internal static readonly TextEntry TextBox = new TextEntry();

        internal static bool FullText;

        internal static void FullTextFinished()
        {
            FullText = false;
            TextBox.Clear();
        }

        private static void textEvent(char c)
        {
            if (!FullText || pTextBox.Focused != null)
                return;

            if (c == '\b')
            {
                if (TextBox.Text.Length > 0)
                    TextBox.Text = TextBox.Text.Substring(0, TextBox.Text.Length - 1);
            }
            else if (!char.IsControl(c))
                TextBox.Text += c;
        }
    }
}
