/*
 * A small dialog asking for one line of text: the prompt, a text box, OK and Cancel.
 */
using System.Windows.Forms;

namespace osu.GameModes.Select
{
    internal class SimpleInputDialog : Form
    {
        private readonly TextBox input = new TextBox { Left = 10, Top = 30, Width = 285 };

        internal string InputText => input.Text;

        internal SimpleInputDialog(string prompt, string title)
        {
            Text = title;
            ClientSize = new System.Drawing.Size(305, 95);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;

            Button ok = new Button { Text = "OK", Left = 130, Top = 60, Width = 80, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 215, Top = 60, Width = 80, DialogResult = DialogResult.Cancel };
            Controls.Add(new Label { Text = prompt, Left = 10, Top = 8, Width = 285 });
            Controls.Add(input);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
