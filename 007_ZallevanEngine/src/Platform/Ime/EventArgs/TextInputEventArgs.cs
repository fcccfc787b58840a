namespace Zallevan.Engine.Platform.Ime.EventArgs
{
    /// <summary>
    /// Text that the IME has committed.
    /// </summary>
    public class TextInputEventArgs : System.EventArgs
    {
        public TextInputEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
