/*
 * Runs the editor's map checks and lists their findings in a grid. rerunModding clears the grid
 * and runs each enabled checker against the editor. Every AIReport it gets goes to Report, which
 * adds a row tagged with that report. Selecting a row stores the report and seeks audio to its
 * time, and Draw then asks that report to draw itself. Closing by the user only hides the window;
 * the internal Close really closes it.
 */
using osu_common.Helpers;
using osu.GameModes.Edit.AiMod;
using osu.GameModes.Edit.AiMod.Rulesets;
using osu.Graphics;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace osu.GameModes.Edit.AIMod
{
    class AIModWindow : Form
    {
        readonly Editor editor;
        /// <summary>
        /// Set only by the internal Close; while false, OnClosing cancels every close request.
        /// </summary>
        bool allowClose;
        /// <summary>
        /// The report behind the selected grid row, or null when nothing is selected; Draw reads
        /// it.
        /// </summary>
        AIReport selectedReport;
        string lastWebLink;

        IContainer components;
        Panel panel1;
        WebBrowser webBrowser1;
        DataGridView dataGridView1;
        DataGridViewCheckBoxColumn Fixed;
        DataGridViewLinkColumn Time;
        DataGridViewTextBoxColumn Information;
        Button buttonRun;
        Button buttonToggle;
        CheckBox checkSpacing;
        CheckBox checkSnapping;
        CheckBox checkErrors;
        CheckBox checkStyle;
        Label label1;

        internal AIModWindow(Editor editor)
        {
            this.editor = editor;
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen;

            webBrowser1.Navigate("about:blank");

        }

        /// <summary>
        /// Hides Form.Close so the owner can really close the window after allowClose is raised.
        /// </summary>
        internal new void Close()
        {
            allowClose = true;
            base.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The window is hidden either way, so closing from the title bar keeps the grid and
            // its results for the next time it is shown.
            e.Cancel = !allowClose;
            Hide();
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        void Report(AIReport report)
        {
            // Cloning the grid's row template keeps its styling. Cells are then added in column
            // order: Fixed, Time, Information.
            DataGridViewRow row = (DataGridViewRow)dataGridView1.RowTemplate.Clone();

            row.Cells.Add(new DataGridViewCheckBoxCell() { Value = false });
            row.Cells.Add(new DataGridViewLinkCell());
            row.Cells.Add(new DataGridViewTextBoxCell());

            // The time in milliseconds is shown as minutes:seconds:milliseconds, so 83456 gives
            // 01:23:456. A time of -1 leaves the cell blank.
            row.Cells[1].Value = report.Time != -1 ? String.Format("{0:00}:{1:00}:{2:000}", report.Time / 60000, report.Time % 60000 / 1000, Math.Max(0, report.Time) % 1000) : string.Empty;
            row.Cells[2].Value = report.Information;

            // The tag lets the selection handler find the report again from its row.
            row.Tag = report;
            dataGridView1.Rows.Add(row);
        }

        void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedRows.Count == 0)
            {
                selectedReport = null;
                return;
            }

            selectedReport = dataGridView1.SelectedRows[0].Tag as AIReport;

            Audio.AudioEngine.seekTo(selectedReport.Time - Audio.AudioEngine.Offset);
        }

        void buttonToggle_Click(object sender, EventArgs e)
        {
            if (webBrowser1.Visible)
            {
                webBrowser1.Visible = false;

                // Hiding removes the browser's width from the minimum and the current width, so
                // the grid keeps its space.
                MinimumSize = new Size(MinimumSize.Width - webBrowser1.Width, MinimumSize.Height);
                Size = new Size(Size.Width - webBrowser1.Width, Size.Height);

                buttonToggle.Text = "» Show";
            }
            else
            {
                webBrowser1.Visible = true;

                MinimumSize = new Size(MinimumSize.Width + webBrowser1.Width, MinimumSize.Height);

                buttonToggle.Text = "« Hide";
            }
        }

        internal void Draw()
        {
            if (selectedReport != null)
                selectedReport.Draw();
        }

        void rerunModding(object sender, EventArgs e)
        {
            // Checkers run in a fixed order, so their rows appear grouped in that order.
            dataGridView1.Rows.Clear();

            if (checkSpacing.Checked)
                new AISpacing(editor).Run().ForEach(Report);

            if (checkSnapping.Checked)
                new AISnapping(editor).Run().ForEach(Report);

            if (checkErrors.Checked)
                new AIErrors(editor).Run().ForEach(Report);

            if (checkStyle.Checked)
                new AIStyle(editor).Run().ForEach(Report);

            // A placeholder row with time -1 shows the user that the run found nothing.
            if (dataGridView1.Rows.Count == 0)
                Report(new AIReport(-1, Severity.Info, "No problems were found in this map!", 0, null));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultStyle = new DataGridViewCellStyle();
            panel1 = new Panel();
            checkErrors = new CheckBox();
            checkSpacing = new CheckBox();
            checkSnapping = new CheckBox();
            buttonToggle = new Button();
            buttonRun = new Button();
            webBrowser1 = new WebBrowser();
            dataGridView1 = new DataGridView();
            Fixed = new DataGridViewCheckBoxColumn();
            Time = new DataGridViewLinkColumn();
            Information = new DataGridViewTextBoxColumn();
            checkStyle = new CheckBox();
            label1 = new Label();
            panel1.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            //
            // panel1
            //
            panel1.Controls.Add(label1);
            panel1.Controls.Add(checkStyle);
            panel1.Controls.Add(checkErrors);
            panel1.Controls.Add(checkSpacing);
            panel1.Controls.Add(checkSnapping);
            panel1.Controls.Add(buttonToggle);
            panel1.Controls.Add(buttonRun);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(1);
            panel1.Size = new Size(673, 75);
            panel1.TabIndex = 0;
            //
            // checkErrors
            //
            checkErrors.AutoSize = true;
            checkErrors.Checked = true;
            checkErrors.CheckState = CheckState.Checked;
            checkErrors.Location = new Point(7, 49);
            checkErrors.Name = "checkErrors";
            checkErrors.Size = new Size(53, 17);
            checkErrors.TabIndex = 6;
            checkErrors.Text = "Errors";
            checkErrors.UseVisualStyleBackColor = true;
            checkErrors.CheckedChanged += rerunModding;
            //
            // checkSpacing
            //
            checkSpacing.AutoSize = true;
            checkSpacing.Checked = true;
            checkSpacing.CheckState = CheckState.Checked;
            checkSpacing.Location = new Point(7, 25);
            checkSpacing.Name = "checkSpacing";
            checkSpacing.Size = new Size(65, 17);
            checkSpacing.TabIndex = 5;
            checkSpacing.Text = "Spacing";
            checkSpacing.UseVisualStyleBackColor = true;
            checkSpacing.CheckedChanged += rerunModding;
            //
            // checkSnapping
            //
            checkSnapping.AutoSize = true;
            checkSnapping.Checked = true;
            checkSnapping.CheckState = CheckState.Checked;
            checkSnapping.Location = new Point(78, 26);
            checkSnapping.Name = "checkSnapping";
            checkSnapping.Size = new Size(71, 17);
            checkSnapping.TabIndex = 4;
            checkSnapping.Text = "Snapping";
            checkSnapping.UseVisualStyleBackColor = true;
            checkSnapping.CheckedChanged += rerunModding;
            //
            // buttonToggle
            //
            buttonToggle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonToggle.Location = new Point(587, 5);
            buttonToggle.Margin = new Padding(8);
            buttonToggle.Name = "buttonToggle";
            buttonToggle.Size = new Size(82, 27);
            buttonToggle.TabIndex = 2;
            buttonToggle.Text = "« Hide";
            buttonToggle.UseVisualStyleBackColor = true;
            buttonToggle.Click += buttonToggle_Click;
            //
            // buttonRun
            //
            buttonRun.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonRun.Location = new Point(508, 5);
            buttonRun.Margin = new Padding(8);
            buttonRun.Name = "buttonRun";
            buttonRun.Size = new Size(74, 27);
            buttonRun.TabIndex = 3;
            buttonRun.Text = "Run...";
            buttonRun.UseVisualStyleBackColor = true;
            buttonRun.Click += rerunModding;
            //
            // webBrowser1
            //
            webBrowser1.Dock = DockStyle.Right;
            webBrowser1.Location = new Point(382, 75);
            webBrowser1.MinimumSize = new Size(20, 20);
            webBrowser1.Name = "webBrowser1";
            webBrowser1.Size = new Size(291, 358);
            webBrowser1.TabIndex = 2;
            //
            // dataGridView1
            //
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            alternatingStyle.BackColor = Color.WhiteSmoke;
            dataGridView1.AlternatingRowsDefaultCellStyle = alternatingStyle;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridView1.BackgroundColor = SystemColors.ControlLightLight;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Fixed, Time, Information });
            defaultStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultStyle.BackColor = SystemColors.Window;
            defaultStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            defaultStyle.ForeColor = SystemColors.ControlText;
            defaultStyle.SelectionBackColor = Color.NavajoWhite;
            defaultStyle.SelectionForeColor = Color.Black;
            defaultStyle.WrapMode = DataGridViewTriState.True;
            dataGridView1.DefaultCellStyle = defaultStyle;
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.Location = new Point(0, 75);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridView1.ScrollBars = ScrollBars.Vertical;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(382, 358);
            dataGridView1.TabIndex = 3;
            dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
            //
            // Fixed
            //
            Fixed.FillWeight = 44.07121f;
            Fixed.HeaderText = "Fixed";
            Fixed.Name = "Fixed";
            //
            // Time
            //
            Time.FillWeight = 60.9137f;
            Time.HeaderText = "Time";
            Time.Name = "Time";
            Time.ReadOnly = true;
            //
            // Information
            //
            Information.FillWeight = 195.0151f;
            Information.HeaderText = "Information";
            Information.Name = "Information";
            Information.ReadOnly = true;
            //
            // checkStyle
            //
            checkStyle.AutoSize = true;
            checkStyle.Checked = true;
            checkStyle.CheckState = CheckState.Checked;
            checkStyle.Location = new Point(79, 49);
            checkStyle.Name = "checkStyle";
            checkStyle.Size = new Size(49, 17);
            checkStyle.TabIndex = 7;
            checkStyle.Text = "Style";
            checkStyle.UseVisualStyleBackColor = true;
            checkStyle.CheckedChanged += rerunModding;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new Point(4, 5);
            label1.Name = "label1";
            label1.Size = new Size(92, 13);
            label1.TabIndex = 8;
            label1.Text = "Enabled Modules:";
            //
            // AIModWindow
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(673, 433);
            Controls.Add(dataGridView1);
            Controls.Add(webBrowser1);
            Controls.Add(panel1);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(681, 460);
            Name = "AIModWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "AIMod";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
