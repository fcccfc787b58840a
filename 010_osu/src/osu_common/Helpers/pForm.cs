/*
 * The client's WinForms dialogs: a form shown in front of the game window.
 */
using System.Windows.Forms;

namespace osu_common.Helpers
{
    public class pForm : Form
    {
    }
}
