namespace osu.Graphics.Notifications
{
    /// <summary>
    /// The button a message box was closed with, numbered as WinForms numbers its DialogResult.
    /// </summary>
    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }
}
