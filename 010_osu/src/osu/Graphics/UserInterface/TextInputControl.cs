/*
 * The text a text box is editing, with its caret and selection. The keys the box receives while it
 * has the focus come here: printable keys insert their character in place of the selection (Shift
 * for capitals and the upper row), Back and Delete remove, Left, Right, Home and End move the caret.
 * Each change of the text raises OnNewText; every key first goes to OnKey.
 */
using System;
using System.Windows.Forms;
using osu.Input.Handlers;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace osu.Graphics.UserInterface
{
    internal class TextInputControl
    {
        private string text = string.Empty;

        internal int SelectionStart;
        internal int SelectionLength;

        internal event EventHandler OnNewText;
        internal event KeyEventHandler OnKey;

        internal string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                SelectionStart = Math.Min(SelectionStart, text.Length);
                SelectionLength = Math.Min(SelectionLength, text.Length - SelectionStart);
            }
        }

        /// <summary>
        /// Applies a key; true when it was one a text field uses.
        /// </summary>
        internal bool HandleKey(Keys key)
        {
            OnKey?.Invoke(this, new KeyEventArgs((System.Windows.Forms.Keys)(int)key));

            char? c = toChar(key, InputHandler.ShiftPressed);
            if (c != null && !InputHandler.ControlPressed)
            {
                replaceSelection(c.Value.ToString());
                return true;
            }

            switch (key)
            {
                case Keys.Back:
                    if (SelectionLength == 0 && SelectionStart > 0)
                    {
                        SelectionStart--;
                        SelectionLength = 1;
                    }
                    replaceSelection(string.Empty);
                    return true;
                case Keys.Delete:
                    if (SelectionLength == 0 && SelectionStart < text.Length)
                        SelectionLength = 1;
                    replaceSelection(string.Empty);
                    return true;
                case Keys.Left:
                    SelectionStart = Math.Max(0, SelectionStart - 1);
                    SelectionLength = 0;
                    return true;
                case Keys.Right:
                    SelectionStart = Math.Min(text.Length, SelectionStart + SelectionLength + 1);
                    SelectionLength = 0;
                    return true;
                case Keys.Home:
                    SelectionStart = SelectionLength = 0;
                    return true;
                case Keys.End:
                    SelectionStart = text.Length;
                    SelectionLength = 0;
                    return true;
            }

            return false;
        }

        private void replaceSelection(string insert)
        {
            if (SelectionLength == 0 && insert.Length == 0)
                return;

            text = text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, insert);
            SelectionStart += insert.Length;
            SelectionLength = 0;
            OnNewText?.Invoke(this, EventArgs.Empty);
        }

        private const string shiftedDigits = ")!@#$%^&*(";

        private static char? toChar(Keys key, bool shift)
        {
            if (key >= Keys.A && key <= Keys.Z)
                return (char)((shift ? 'A' : 'a') + (key - Keys.A));
            if (key >= Keys.D0 && key <= Keys.D9)
                return shift ? shiftedDigits[key - Keys.D0] : (char)('0' + (key - Keys.D0));
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                return (char)('0' + (key - Keys.NumPad0));

            switch (key)
            {
                case Keys.Space: return ' ';
                case Keys.OemPeriod: return shift ? '>' : '.';
                case Keys.OemComma: return shift ? '<' : ',';
                case Keys.OemMinus: return shift ? '_' : '-';
                case Keys.OemPlus: return shift ? '+' : '=';
                case Keys.OemQuestion: return shift ? '?' : '/';
                case Keys.OemSemicolon: return shift ? ':' : ';';
                case Keys.OemQuotes: return shift ? '"' : '\'';
                case Keys.OemOpenBrackets: return shift ? '{' : '[';
                case Keys.OemCloseBrackets: return shift ? '}' : ']';
                case Keys.OemPipe: return shift ? '|' : '\\';
                case Keys.OemTilde: return shift ? '~' : '`';
                case Keys.Decimal: return '.';
                case Keys.Add: return '+';
                case Keys.Subtract: return '-';
                case Keys.Multiply: return '*';
                case Keys.Divide: return '/';
            }

            return null;
        }
    }
}
