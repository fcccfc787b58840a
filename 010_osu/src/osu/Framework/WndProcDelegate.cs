/*
 * Delegate type for a handler that takes a Windows Forms Message by reference, so the handler can
 * change the message in place.
 */
using System.Windows.Forms;

namespace osu.Framework
{
    public delegate void WndProcDelegate(ref Message m);
}
