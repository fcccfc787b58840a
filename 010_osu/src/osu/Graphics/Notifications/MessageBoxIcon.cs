/*
 * Icon kinds for a message box, with None meaning no icon.
 */
namespace osu.Graphics.Notifications
{
    public enum MessageBoxIcon
    {
        Information,
        Error,
        Exclamation,
        Asterisk,
        Question,
        None,
    }
}
