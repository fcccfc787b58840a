/*
 * Lists the .osu files in the current beatmap's folder, preselects the open one, and loads each
 * new selection through Class295 immediately; Open, double-click and Cancel only close the form
 * with a result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ns10;
using ns34;
using osu.GameModes.Edit;

namespace ns15
{
	public class OpenDialog : Form0
	{
		private IContainer components;

		private Button button1;

		private Button button2;

		private ListBox listBox1;

		internal string GetSelectedFile()
		{
			return listBox1.SelectedItem.ToString();
		}
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private Label label1;

        private void InitializeComponent()
        {
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            listBox1 = new System.Windows.Forms.ListBox();
            label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            button1.Location = new System.Drawing.Point(18, 178);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(304, 34);
            button1.TabIndex = 0;
            button1.Text = "Open";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(button1_Click);
            button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button2.Location = new System.Drawing.Point(328, 178);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(122, 34);
            button2.TabIndex = 1;
            button2.Text = "Cancel";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new System.EventHandler(button2_Click);
            listBox1.FormattingEnabled = true;
            listBox1.Location = new System.Drawing.Point(14, 26);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(436, 147);
            listBox1.TabIndex = 2;
            listBox1.SelectedIndexChanged += new System.EventHandler(listBox1_SelectedIndexChanged);
            listBox1.DoubleClick += new System.EventHandler(listBox1_DoubleClick);
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(251, 13);
            label1.TabIndex = 3;
            label1.Text = "Please select the beatmap file from the following list:";
            AcceptButton = button1;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = button2;
            ClientSize = new System.Drawing.Size(462, 218);
            Controls.Add(label1);
            Controls.Add(listBox1);
            Controls.Add(button2);
            Controls.Add(button1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OpenDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Open...";
            ResumeLayout(false);
            PerformLayout();
        }

		internal OpenDialog()
		{
			InitializeComponent();
			string[] files = Directory.GetFiles(Class295.beatmap_0.ContainingFolder, "*.osu");
			for (int i = 0; i < files.Length; i = checked(i + 1))
			{
				string fileName = Path.GetFileName(files[i]);
				listBox1.Items.Add(fileName);
			}
			// FindString matches a case-insensitive prefix and returns -1 when nothing matches,
			// leaving no selection.
			int num = listBox1.FindString(Path.GetFileName(Class295.beatmap_0.Filename));
			if (num >= 0)
			{
				// The handler is already attached, so this runs the load with the open file; the
				// name check there skips the editor calls.
				listBox1.SelectedIndex = num;
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			base.Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			base.Close();
		}

		private void listBox1_DoubleClick(object sender, EventArgs e)
		{
			button1_Click(null, null);
		}

		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Kept to restore a failed load and detect a change.
			string filename = Class295.beatmap_0.Filename;
			string containingFolder = Class295.beatmap_0.ContainingFolder;
			// A false result gets one retry after smethod_9.
			if (!Class295.smethod_5(containingFolder + "\\" + Path.GetFileName(GetSelectedFile())))
			{
				Class295.smethod_9();
				Class295.smethod_5(containingFolder + "\\" + Path.GetFileName(GetSelectedFile()));
			}
			if (Class295.beatmap_0 != null)
			{
				if (Class295.beatmap_0.Filename != filename)
				{
					Editor.editor_0.method_112(false);
					Editor.editor_0.method_123();
				}
			}
			else
			{
				// A null beatmap_0 means the retry failed too, so the previous file is reloaded.
				Class295.smethod_5(filename);
				MessageBox.Show("Cannot load this file!");
			}
		}
	}
}
