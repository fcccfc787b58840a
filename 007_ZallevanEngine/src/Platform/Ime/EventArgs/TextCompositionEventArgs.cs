namespace Zallevan.Engine.Platform.Ime.EventArgs
{
    /// <summary>
    /// Text that the IME is still composing, with the cursor inside it.
    /// </summary>
    public class TextCompositionEventArgs : System.EventArgs
    {
        public TextCompositionEventArgs(string text, int cursorPosition, int selectionLength)
        {
            Text = text;
            CursorPosition = cursorPosition;
            SelectionLength = selectionLength;
        }

        public string Text { get; }
        public int CursorPosition { get; }
        public int SelectionLength { get; }
    }
}
