/*
 * Runs a modal song picker: choosing a collection rebuilds matchingSongs, and each text or
 * collection change refills the list with the string_13 values that contain the query. Arrow keys
 * move the selection while focus stays in the text box. Enter, double-click or Jump To close the
 * dialog with OK, and SelectSong maps the chosen text back to a Song.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ns66;
using ns8;
namespace ns58
{
	public class JumpTo : Form1
	{
		private Button button1;

		private IContainer components;

		private ListBox listBox1;

		private TextBox textBox1;

		private Button button2;

		private Panel panel1;

		private Label label1;

		private ComboBox collectionsDropdown;

		internal List<Song> matchingSongs = new List<Song>();

		public JumpTo()
		{
			this.InitializeComponent();
			using (Dictionary<string, List<string>>.KeyCollection.Enumerator enumerator = CollectionRegistry.smethod_0().Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					this.collectionsDropdown.Items.Add(current);
				}
			}
			// Going from no selection to index 0 raises SelectedIndexChanged, which loads
			// matchingSongs for the first entry, "All Songs".
			this.collectionsDropdown.SelectedIndex = 0;
		}

		private void listBox1_DoubleClick(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Sends focus back to the text box so typing continues after a click in the list.
			this.textBox1.Focus();
		}

		public Song SelectSong(IWin32Window owner)
		{
			this.ShowDialog(owner);
			Song result;
			if (base.DialogResult != DialogResult.Cancel && this.listBox1.SelectedItem != null)
			{
				string item = this.listBox1.SelectedItem.ToString();
				// Entries are unique by string_13, so this finds the one song shown; Enter with
				// nothing selected returns null instead.
				Song song = this.matchingSongs.Find((Song candidate) => 
				{
					return candidate.string_13 == item;
				});
				// Leaves the query selected so a reused dialog can be retyped at once.
				this.textBox1.Select();
				this.textBox1.SelectAll();
				result = song;
			}
			else
			{
				result = null;
			}
			return result;
		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			this.UpdateResults();
		}

		private void UpdateResults()
		{
			this.listBox1.Items.Clear();
			string text = this.textBox1.Text.ToLower();
			foreach (Song current in this.matchingSongs)
			{
				// Case-insensitive substring match; an empty query matches every song.
				if (current.string_13.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
				{
					this.listBox1.Items.Add(current.string_13);
				}
			}
			// A lone match is preselected so Enter picks it.
			if (this.listBox1.Items.Count == 1)
			{
				this.listBox1.SelectedIndex = 0;
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			// Keys are swallowed unless they fall to the default case, which lets typing through.
			e.SuppressKeyPress = true;
			switch (e.KeyCode)
			{
			case Keys.Up:
				this.SelectIndex(this.listBox1.SelectedIndex - 1);
				break;
			case Keys.Down:
				this.SelectIndex(this.listBox1.SelectedIndex + 1);
				break;
			case Keys.Return:
				base.DialogResult = DialogResult.OK;
				this.Close();
				break;
			case Keys.PageUp:
			case Keys.PageDown:
				break;
			default:
				e.SuppressKeyPress = false;
				break;
			}
		}

		private void SelectIndex(int index)
		{
			// Out-of-range moves are ignored: Up at index 0 asks for -1 and nothing changes, while
			// Down from no selection (-1) picks 0.
			if (index >= 0 && index < this.listBox1.Items.Count)
			{
				this.listBox1.SelectedIndex = index;
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
		}

		private void collectionsDropdown_SelectedIndexChanged(object sender, EventArgs e)
		{
			List<string> list = CollectionRegistry.smethod_1(this.collectionsDropdown.SelectedItem.ToString());
			this.matchingSongs.Clear();
			using (List<Song>.Enumerator enumerator = SongLibrary.list_3.FindAll((Song song) => 
			{
				return song.bool_4;
			}).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Song current = enumerator.Current;
					// A null list applies no collection filter.
					if (list == null || list.Contains(current.string_3))
					{
						// Drops any song whose string_13 is already listed, which keeps the lookup
						// in SelectSong unambiguous.
						if (this.matchingSongs.Find((Song song) => 
						{
							return song.string_13 == current.string_13;
						}) == null)
						{
							this.matchingSongs.Add(current);
						}
					}
				}
			}
			this.UpdateResults();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.textBox1 = new TextBox();
			this.listBox1 = new ListBox();
			this.button1 = new Button();
			this.button2 = new Button();
			this.panel1 = new Panel();
			this.label1 = new Label();
			this.collectionsDropdown = new ComboBox();
			this.panel1.SuspendLayout();
			base.SuspendLayout();
			this.textBox1.Dock = DockStyle.Top;
			this.textBox1.Location = new Point(0, 0);
			this.textBox1.Margin = new Padding(6);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(628, 31);
			this.textBox1.TabIndex = 0;
			this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);
			this.textBox1.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
			this.listBox1.BorderStyle = BorderStyle.None;
			this.listBox1.Dock = DockStyle.Fill;
			this.listBox1.FormattingEnabled = true;
			this.listBox1.ItemHeight = 25;
			this.listBox1.Location = new Point(0, 0);
			this.listBox1.Margin = new Padding(6);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new Size(614, 571);
			this.listBox1.TabIndex = 2;
			this.listBox1.SelectedIndexChanged += new EventHandler(this.listBox1_SelectedIndexChanged);
			this.listBox1.DoubleClick += new EventHandler(this.listBox1_DoubleClick);
			this.button1.Location = new Point(8, 50);
			this.button1.Margin = new Padding(6);
			this.button1.Name = "button1";
			this.button1.Size = new Size(394, 60);
			this.button1.TabIndex = 3;
			this.button1.Text = "Jump To";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			this.button2.DialogResult = DialogResult.Cancel;
			this.button2.Location = new Point(414, 50);
			this.button2.Margin = new Padding(6);
			this.button2.Name = "button2";
			this.button2.Size = new Size(208, 60);
			this.button2.TabIndex = 4;
			this.button2.Text = "Cancel";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new EventHandler(this.button2_Click);
			this.panel1.Controls.Add(this.listBox1);
			this.panel1.Location = new Point(8, 186);
			this.panel1.Margin = new Padding(4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(614, 571);
			this.panel1.TabIndex = 5;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 127);
			this.label1.Name = "label1";
			this.label1.Size = new Size(127, 32);
			this.label1.TabIndex = 7;
			this.label1.Text = "Collection:";
			this.collectionsDropdown.DropDownStyle = ComboBoxStyle.DropDownList;
			this.collectionsDropdown.FormattingEnabled = true;
			this.collectionsDropdown.Items.AddRange(new object[]
			{
				"All Songs"
			});
			this.collectionsDropdown.Location = new Point(145, 126);
			this.collectionsDropdown.Name = "collectionsDropdown";
			this.collectionsDropdown.Size = new Size(477, 33);
			this.collectionsDropdown.TabIndex = 8;
			this.collectionsDropdown.SelectedIndexChanged += new EventHandler(this.collectionsDropdown_SelectedIndexChanged);
			base.AutoScaleDimensions = new SizeF(192f, 192f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.CancelButton = this.button2;
			base.ClientSize = new Size(628, 770);
			base.Controls.Add(this.collectionsDropdown);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.panel1);
			base.Controls.Add(this.button2);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.textBox1);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Margin = new Padding(6);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "JumpTo";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Jump To..";
			this.panel1.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
