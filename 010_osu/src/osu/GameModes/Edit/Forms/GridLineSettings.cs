/*
 * Dialog that edits the editor grid's rotation angle, the colors and alpha of its two grid lines,
 * and whether grid lines draw below objects. OnShown snapshots the current ConfigManager values
 * and loads them into the controls. The angle is written to ConfigManager live as it is edited;
 * colors and the draw-below flag are written only in buttonOK_Click. Each color is held as an
 * opaque base in chosenBaseColor1/2 and recombined with the alpha from its text box and slider
 * whenever a preview or the saved value is built. Closing without OK puts the snapshotted angle
 * back.
 */
using osu.Configuration;
using osu.GameModes.Edit;
using osu.Graphics.Renderers;
using osu.Helpers;
using osu_common.Helpers;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using osu.Constants;
using SColor = System.Drawing.Color;
using XColor = Microsoft.Xna.Framework.Graphics.Color;
using System.ComponentModel;

namespace osu.GameModes.Edit.Forms
{
    public class GridLineSettings : pForm
    {
        /// <summary>
        /// Config values captured in OnShown. Cancel, and any close without OK, restore the angle
        /// from these, and Cancel also restores the draw-below flag.
        /// </summary>
        private int initialAngle;
        private Color initialColor1;
        private Color initialColor2;
        private bool initialDrawBelow;
        /// <summary>
        /// Set by OK before Close, so OnFormClosing does not roll back the angle that was just
        /// saved.
        /// </summary>
        private bool confirmed;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox angle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelSlider1;
        private System.Windows.Forms.Label labelSlider2;
        private System.Windows.Forms.TrackBar trackBarAngle;
        private System.Windows.Forms.Button btnColorGrid1;
        private System.Windows.Forms.Button btnColorGrid2;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.TrackBar trackBarAlpha1;
        private System.Windows.Forms.TextBox textBoxAlpha1;
        private System.Windows.Forms.TrackBar trackBarAlpha2;
        private System.Windows.Forms.TextBox textBoxAlpha2;
        private System.Windows.Forms.CheckBox chkDrawBelow;

        /// <summary>
        /// RGB of each line color with alpha stripped. Alpha lives in the matching slider and text
        /// box and is recombined in UpdateButtonColor and buttonOK_Click.
        /// </summary>
        private SColor chosenBaseColor1;
        private SColor chosenBaseColor2;

        /// <summary>
        /// Only applies the dark-mode or light theme to the controls; values are loaded later, in
        /// OnShown.
        /// </summary>
        public GridLineSettings()
        {
            InitializeComponent();
            BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackground : SystemColors.ControlLightLight;
            label1.BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackground : SystemColors.ControlLightLight;
            label1.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            label2.BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackground : SystemColors.ControlLightLight;
            label2.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            labelSlider1.BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackground : SystemColors.ControlLightLight;
            labelSlider1.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            labelSlider2.BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackground : SystemColors.ControlLightLight;
            labelSlider2.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonOK.BackColor = ConfigManager.sFormDarkMode ? Color.DarkGreen : Color.White;
            buttonCancel.BackColor = ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White;
            buttonReset.BackColor = ConfigManager.sFormDarkMode ? Color.DarkBlue : Color.White;
            buttonOK.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonCancel.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonReset.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            chkDrawBelow.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            trackBarAngle.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            angle.BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackgroundItem : Color.White;
            angle.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            textBoxAlpha1.BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackgroundItem : Color.White;
            textBoxAlpha1.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            textBoxAlpha2.BackColor = ConfigManager.sFormDarkMode ? Constants.General.darkModeBackgroundItem : Color.White;
            textBoxAlpha2.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            initialAngle = ConfigManager.sGridRotationAngle;
            initialColor1 = ConfigManager.sGridLineColor1;
            initialColor2 = ConfigManager.sGridLineColor2;
            initialDrawBelow = ConfigManager.sDrawGridLinesBelowObjects;

            // Setting the text runs angle_TextChanged, which syncs the slider and writes the angle
            // back to config. A stored angle outside -180..180 disables OK instead.
            angle.Text = initialAngle.ToString();
            // The slider cannot hold values outside -180..180, so a stored 200 puts it at 180
            // while the text still shows 200.
            trackBarAngle.Value = Clamp(initialAngle, trackBarAngle.Minimum, trackBarAngle.Maximum);

            // Alpha is dropped here and restored below from the slider pair, so the base colors
            // stay opaque.
            chosenBaseColor1 = Color.FromArgb(initialColor1.R, initialColor1.G, initialColor1.B);
            chosenBaseColor2 = Color.FromArgb(initialColor2.R, initialColor2.G, initialColor2.B);

            btnColorGrid1.BackColor = chosenBaseColor1;
            btnColorGrid2.BackColor = chosenBaseColor2;

            // The slider is set before the text, so textBoxAlpha1_TextChanged, fired by the text
            // change, sees a matching pair when it repaints the button with alpha.
            trackBarAlpha1.Value = initialColor1.A;
            textBoxAlpha1.Text = initialColor1.A.ToString();
            trackBarAlpha2.Value = initialColor2.A;
            textBoxAlpha2.Text = initialColor2.A.ToString();

            chkDrawBelow.Checked = initialDrawBelow;
        }

        /// <summary>
        /// Pins value into [min, max]: Clamp(200, -180, 180) is 180. Assumes min &lt;= max.
        /// </summary>
        public static int Clamp(int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Any close not preceded by OK, including the title-bar close, reverts the
            // live-previewed angle. Colors are not reverted here; in this class they reach config
            // only in buttonOK_Click.
            if (!confirmed)
                ConfigManager.sGridRotationAngle = initialAngle;
            base.OnFormClosing(e);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Writes the angle only if the text is a valid integer in range; otherwise the last
            // valid live value stays.
            UpdateRotation();
            // Each alpha prefers the parsed, clamped text and falls back to the slider.
            int a1 = GetAlphaValue(trackBarAlpha1, textBoxAlpha1);
            int a2 = GetAlphaValue(trackBarAlpha2, textBoxAlpha2);
            Color c1 = Color.FromArgb(a1, chosenBaseColor1.R, chosenBaseColor1.G, chosenBaseColor1.B);
            Color c2 = Color.FromArgb(a2, chosenBaseColor2.R, chosenBaseColor2.G, chosenBaseColor2.B);
            ConfigManager.sGridLineColor1 = c1;
            ConfigManager.sGridLineColor2 = c2;
            ConfigManager.sDrawGridLinesBelowObjects = chkDrawBelow.Checked;
            Editor.UpdateGridColors();
            // Set before Close so that OnFormClosing sees it.
            confirmed = true;
            Close();
        }

        /// <summary>
        /// The range -180..180 matches trackBarAngle's bounds and the check in angle_TextChanged.
        /// Invalid text is ignored without a message.
        /// </summary>
        private void UpdateRotation()
        {
            if (!int.TryParse(angle.Text, out int angleValue))
                return;

            if (angleValue < -180 || angleValue > 180)
                return;

            ConfigManager.sGridRotationAngle = angleValue;
        }

        /// <summary>
        /// Runs on every edit. For example, "-45" enables OK, moves the slider to -45 and writes
        /// -45 to config at once. "", "-" or "270" disable OK and leave the slider and config
        /// unchanged. The range check also keeps the slider assignment within its bounds.
        /// </summary>
        private void angle_TextChanged(object sender, EventArgs e)
        {
            if (int.TryParse(angle.Text, out int angleValue) && angleValue >= -180 && angleValue <= 180)
            {
                buttonOK.Enabled = true;
                trackBarAngle.Value = angleValue;
                UpdateRotation();
            }
            else
                buttonOK.Enabled = false;
        }

        private void trackBarAngle_Scroll(object sender, EventArgs e)
        {
            // Only updates the text; angle_TextChanged then does the config write.
            angle.Text = trackBarAngle.Value.ToString();
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            angle.Text = "0";
            trackBarAngle.Value = 0;
            // Called directly because when the text is already "0" no TextChanged fires, and
            // nothing else would write 0 to config.
            UpdateRotation();

            // Defaults are white lines at alpha 25 and 75, matching the designer's initial values.
            // These colors reach config only if OK is pressed afterwards.
            chosenBaseColor1 = Color.FromArgb(255, 255, 255);
            chosenBaseColor2 = Color.FromArgb(255, 255, 255);
            btnColorGrid1.BackColor = chosenBaseColor1;
            btnColorGrid2.BackColor = chosenBaseColor2;
            trackBarAlpha1.Value = 25;
            trackBarAlpha2.Value = 75;
            textBoxAlpha1.Text = "25";
            textBoxAlpha2.Text = "75";
            chkDrawBelow.Checked = false;
            Editor.UpdateGridColors();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Restores config from the snapshot. The colors were never written to config by this
            // dialog, so only the local base colors are reset.
            ConfigManager.sGridRotationAngle = initialAngle;
            chosenBaseColor1 = Color.FromArgb(initialColor1.R, initialColor1.G, initialColor1.B);
            chosenBaseColor2 = Color.FromArgb(initialColor2.R, initialColor2.G, initialColor2.B);
            ConfigManager.sDrawGridLinesBelowObjects = initialDrawBelow;
            Close();
        }

        private void btnColorGrid1_Click(object sender, EventArgs e)
        {
            // Opens the picker on the current base color; if the picker is cancelled, nothing
            // changes.
            colorDialog1.Color = chosenBaseColor1;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                chosenBaseColor1 = colorDialog1.Color;
                UpdateButtonColor(btnColorGrid1, chosenBaseColor1, trackBarAlpha1, textBoxAlpha1);
            }
        }

        private void btnColorGrid2_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = chosenBaseColor2;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                chosenBaseColor2 = colorDialog1.Color;
                UpdateButtonColor(btnColorGrid2, chosenBaseColor2, trackBarAlpha2, textBoxAlpha2);
            }
        }

        /// <summary>
        /// Pushes the slider value into the text box, which then drives the repaint through
        /// GetAlphaValue.
        /// </summary>
        private void trackBarAlpha1_Scroll(object sender, EventArgs e)
        {
            textBoxAlpha1.Text = trackBarAlpha1.Value.ToString();
            UpdateButtonColor(btnColorGrid1, chosenBaseColor1, trackBarAlpha1, textBoxAlpha1);
        }

        private void trackBarAlpha2_Scroll(object sender, EventArgs e)
        {
            textBoxAlpha2.Text = trackBarAlpha2.Value.ToString();
            UpdateButtonColor(btnColorGrid2, chosenBaseColor2, trackBarAlpha2, textBoxAlpha2);
        }

        private void textBoxAlpha1_TextChanged(object sender, EventArgs e)
        {
            // Typing "300" is clamped to 255 and written back, which fires this handler once more
            // with "255". Identical text raises no further event, so it stops there. Unparseable
            // text such as "" leaves the slider and preview as they were.
            if (int.TryParse(textBoxAlpha1.Text, out int val))
            {
                val = Math.Max(0, Math.Min(val, 255));
                textBoxAlpha1.Text = val.ToString();
                trackBarAlpha1.Value = val;
                UpdateButtonColor(btnColorGrid1, chosenBaseColor1, trackBarAlpha1, textBoxAlpha1);
            }
        }

        private void textBoxAlpha2_TextChanged(object sender, EventArgs e)
        {
            if (int.TryParse(textBoxAlpha2.Text, out int val))
            {
                val = Math.Max(0, Math.Min(val, 255));
                textBoxAlpha2.Text = val.ToString();
                trackBarAlpha2.Value = val;
                UpdateButtonColor(btnColorGrid2, chosenBaseColor2, trackBarAlpha2, textBoxAlpha2);
            }
        }

        private void UpdateButtonColor(Button btn, Color baseColor, TrackBar bar, TextBox txt)
        {
            int a = GetAlphaValue(bar, txt);
            // For example, base (255,0,0) with alpha text "128" paints ARGB(128,255,0,0).
            Color combinedColor = Color.FromArgb(a, baseColor.R, baseColor.G, baseColor.B);
            btn.BackColor = combinedColor;
            Editor.UpdateGridColors();
        }

        private int GetAlphaValue(TrackBar bar, TextBox txt)
        {
            // The text box wins when it parses, clamped to 0..255, so "-5" gives 0. Otherwise the
            // slider value is used, so a half-typed box still yields an alpha.
            if (int.TryParse(txt.Text, out int val))
            {
                val = Math.Max(0, Math.Min(val, 255));
                return val;
            }
            return bar.Value;
        }

        /// <summary>
        /// Builds the layout and attaches the handlers, so the value assignments in OnShown already
        /// trigger them. The angle slider spans -180..180 and the alpha sliders span 0..255. Enter
        /// triggers OK and Escape triggers Cancel. The draw-below checkbox has no handler, so it is
        /// read only on OK.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.angle = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelSlider1 = new System.Windows.Forms.Label();
            this.labelSlider2 = new System.Windows.Forms.Label();
            this.trackBarAngle = new System.Windows.Forms.TrackBar();
            this.btnColorGrid1 = new System.Windows.Forms.Button();
            this.btnColorGrid2 = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.trackBarAlpha1 = new System.Windows.Forms.TrackBar();
            this.textBoxAlpha1 = new System.Windows.Forms.TextBox();
            this.trackBarAlpha2 = new System.Windows.Forms.TrackBar();
            this.textBoxAlpha2 = new System.Windows.Forms.TextBox();
            this.chkDrawBelow = new System.Windows.Forms.CheckBox();

            ((System.ComponentModel.ISupportInitialize)(this.trackBarAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAlpha1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAlpha2)).BeginInit();
            this.SuspendLayout();

            // buttonCancel
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(110, 250);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(86, 34);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);

            // buttonOK
            this.buttonOK.Location = new System.Drawing.Point(18, 250);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(86, 34);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);

            // buttonReset
            this.buttonReset.Location = new System.Drawing.Point(202, 250);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(86, 34);
            this.buttonReset.TabIndex = 1;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);

            // label1 (Enter an angle to rotate by:)
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(162, 14);
            this.label1.TabIndex = 4;
            this.label1.Text = "Enter an angle to rotate by:";

            // angle
            this.angle.Location = new System.Drawing.Point(200, 31);
            this.angle.Name = "angle";
            this.angle.Size = new System.Drawing.Size(48, 20);
            this.angle.TabIndex = 0;
            this.angle.Text = "0";
            this.angle.TextChanged += new System.EventHandler(this.angle_TextChanged);

            // label2 (°)
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(250, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(13, 14);
            this.label2.TabIndex = 6;
            this.label2.Text = "°";

            // trackBarAngle (Rotation)
            this.trackBarAngle.LargeChange = 45;
            this.trackBarAngle.Location = new System.Drawing.Point(18, 60);
            this.trackBarAngle.Maximum = 180;
            this.trackBarAngle.Minimum = -180;
            this.trackBarAngle.Name = "trackBarAngle";
            this.trackBarAngle.Size = new System.Drawing.Size(270, 42);
            this.trackBarAngle.TabIndex = 5;
            this.trackBarAngle.TickFrequency = 45;
            this.trackBarAngle.Scroll += new System.EventHandler(this.trackBarAngle_Scroll);

            // btnColorGrid1 (Grid Line 1 Color)
            this.btnColorGrid1.Location = new System.Drawing.Point(18, 108);
            this.btnColorGrid1.Name = "btnColorGrid1";
            this.btnColorGrid1.Size = new System.Drawing.Size(120, 23);
            this.btnColorGrid1.TabIndex = 7;
            this.btnColorGrid1.Text = "Grid Line 1 Color";
            this.btnColorGrid1.UseVisualStyleBackColor = true;
            this.btnColorGrid1.Click += new System.EventHandler(this.btnColorGrid1_Click);

            // btnColorGrid2 (Grid Line 2 Color)
            this.btnColorGrid2.Location = new System.Drawing.Point(168, 108);
            this.btnColorGrid2.Name = "btnColorGrid2";
            this.btnColorGrid2.Size = new System.Drawing.Size(120, 23);
            this.btnColorGrid2.TabIndex = 8;
            this.btnColorGrid2.Text = "Grid Line 2 Color";
            this.btnColorGrid2.UseVisualStyleBackColor = true;
            this.btnColorGrid2.Click += new System.EventHandler(this.btnColorGrid2_Click);

            // trackBarAlpha1 (Opacity) for Line 1
            this.trackBarAlpha1.Location = new System.Drawing.Point(12, 137);
            this.trackBarAlpha1.Maximum = 255;
            this.trackBarAlpha1.Name = "trackBarAlpha1";
            this.trackBarAlpha1.Size = new System.Drawing.Size(100, 12);
            this.trackBarAlpha1.TabIndex = 9;
            this.trackBarAlpha1.TickFrequency = 25;
            this.trackBarAlpha1.Value = 25;
            this.trackBarAlpha1.Scroll += new System.EventHandler(this.trackBarAlpha1_Scroll);

            // textBoxAlpha1 (Opacity Value) for Line 1
            this.textBoxAlpha1.Location = new System.Drawing.Point(109, 137);
            this.textBoxAlpha1.Name = "textBoxAlpha1";
            this.textBoxAlpha1.Size = new System.Drawing.Size(30, 30);
            this.textBoxAlpha1.TabIndex = 10;
            this.textBoxAlpha1.Text = "25";
            this.textBoxAlpha1.TextChanged += new System.EventHandler(this.textBoxAlpha1_TextChanged);

            // labelSlider1 (Brightness) For Line 1
            this.labelSlider1.AutoSize = true;
            this.labelSlider1.Location = new System.Drawing.Point(50, 179);
            this.labelSlider1.Name = "labelSlider1";
            this.labelSlider1.Size = new System.Drawing.Size(62, 14);
            this.labelSlider1.TabIndex = 14;
            this.labelSlider1.Text = "Brightness";

            // trackBarAlpha2 (Opacity) for Line 2
            this.trackBarAlpha2.Location = new System.Drawing.Point(162, 137);
            this.trackBarAlpha2.Maximum = 255;
            this.trackBarAlpha2.Name = "trackBarAlpha2";
            this.trackBarAlpha2.Size = new System.Drawing.Size(100, 12);
            this.trackBarAlpha2.TabIndex = 11;
            this.trackBarAlpha2.TickFrequency = 25;
            this.trackBarAlpha2.Value = 75;
            this.trackBarAlpha2.Scroll += new System.EventHandler(this.trackBarAlpha2_Scroll);

            // textBoxAlpha2 (Opacity Value) for Line 2
            this.textBoxAlpha2.Location = new System.Drawing.Point(258, 137);
            this.textBoxAlpha2.Name = "textBoxAlpha2";
            this.textBoxAlpha2.Size = new System.Drawing.Size(30, 20);
            this.textBoxAlpha2.TabIndex = 12;
            this.textBoxAlpha2.Text = "75";
            this.textBoxAlpha2.TextChanged += new System.EventHandler(this.textBoxAlpha2_TextChanged);

            // labelSlider2 (Brightness) For Line 2
            this.labelSlider2.AutoSize = true;
            this.labelSlider2.Location = new System.Drawing.Point(200, 179);
            this.labelSlider2.Name = "labelSlider2";
            this.labelSlider2.Size = new System.Drawing.Size(62, 14);
            this.labelSlider2.TabIndex = 15;
            this.labelSlider2.Text = "Brightness";

            // chkDrawBelow
            this.chkDrawBelow.AutoSize = true;
            this.chkDrawBelow.Location = new System.Drawing.Point(18, 210);
            this.chkDrawBelow.Name = "chkDrawBelow";
            this.chkDrawBelow.Size = new System.Drawing.Size(193, 18);
            this.chkDrawBelow.TabIndex = 13;
            this.chkDrawBelow.Text = "Draw Grid Lines Below Objects";
            this.chkDrawBelow.UseVisualStyleBackColor = true;

            // Form
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(305, 300);
            this.Controls.Add(this.chkDrawBelow);
            this.Controls.Add(this.textBoxAlpha2);
            this.Controls.Add(this.trackBarAlpha2);
            this.Controls.Add(this.textBoxAlpha1);
            this.Controls.Add(this.trackBarAlpha1);
            this.Controls.Add(this.btnColorGrid2);
            this.Controls.Add(this.btnColorGrid1);
            this.Controls.Add(this.trackBarAngle);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.angle);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelSlider1);
            this.Controls.Add(this.labelSlider2);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GridLineSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Grid Line Settings";
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAlpha1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAlpha2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
