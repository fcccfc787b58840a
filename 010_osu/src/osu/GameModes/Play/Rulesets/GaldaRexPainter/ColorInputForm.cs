/*
 * Holds one System.Drawing color as the dialog's only state and shows it as a preview swatch and
 * eight text formats. The constructor stores the starting color, builds the controls, then fills
 * the fields. Each Use button parses only its own box and then clamps or rejects the input. It
 * then replaces the stored color and refills the preview and every numeric box, so the other rows
 * always show the last accepted value. The picker button works the same way through the Windows
 * color dialog. Color names are resolved through a case-insensitive table built once from the XNA
 * Color type, with a System.Drawing name lookup behind it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using osu.Configuration;
using osu.Localisation;
using osu.Constants;
using osu_common.Helpers;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal sealed class ColorInputForm : pForm
    {
        // Cache: built once when the type is initialised
        private static readonly Dictionary<string, Color> XnaNameToGdi = BuildXnaNameCache();

        private System.ComponentModel.IContainer components;
        private Label lblPreview;
        private Panel pnlPreview;

        private Label lblHexRgb;
        private TextBox txtHexRgb;
        private Button btnUseHexRgb;

        private Label lblHexArgb;
        private TextBox txtHexArgb;
        private Button btnUseHexArgb;

        private Label lblUInt;
        private TextBox txtUInt;
        private Button btnUseUInt;

        private Label lblRgb;
        private TextBox txtRgb;
        private Button btnUseRgb;

        private Label lblArgb;
        private TextBox txtArgb;
        private Button btnUseArgb;

        private Label lblHsv;
        private TextBox txtHsv;
        private Button btnUseHsv;

        private Label lblHsl;
        private TextBox txtHsl;
        private Button btnUseHsl;

        private Label lblCmyk;
        private TextBox txtCmyk;
        private Button btnUseCmyk;

        private Label lblXna;
        private TextBox txtXna;
        private Button btnUseXna;

        private Button btnPick;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Changes only when a Use button parses successfully or the picker returns OK, so pressing
        /// OK keeps the last applied color and ignores text that was typed but never applied.
        /// </summary>
        internal Color SelectedColor;

        /// <summary>
        /// Releases the components container only on the disposing path, then defers to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// RefreshFieldsFromColor must run after InitializeComponent because it writes into
        /// controls that are created there.
        /// </summary>
        public ColorInputForm(Color start)
        {
            SelectedColor = start;
            InitializeComponent();
            RefreshFieldsFromColor();
        }

        /// <summary>
        /// Builds every control in code. The label column is as wide as the widest measured label
        /// text, so fieldLeft is 12 + that width + 14 and nothing is truncated. Each row sits vStep
        /// (text box height + 6) below the previous one, with labels 4 pixels lower to line up with
        /// their boxes. The client width ends one margin past the Use buttons. Cancel is
        /// right-aligned and OK sits 8 pixels to its left. AcceptButton and CancelButton make Enter
        /// and Esc close the dialog. In edit mode the title and picker text are fixed English and
        /// the picker button is wider.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            if (GameBase.Mode == OsuModes.Edit)
            {
                Text = "Color Converter";
            }
            else
            {
                Text = LocalisationManager.GetString(OsuString.GaldaRexPainter_EditColor);
            }

            StartPosition = FormStartPosition.CenterParent;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : SystemColors.ControlLightLight;

            string lblPreviewText = LocalisationManager.GetString(OsuString.General_Preview);
            string lblHexRgbText = "Hex RGB (#RRGGBB / #RGB):";
            string lblHexArgbText = "Hex ARGB (#AARRGGBB / #ARGB):";
            string lblUIntText = "UInt (decimal AARRGGBB):";
            string lblRgbText = "RGB (R,G,B 0–255):";
            string lblArgbText = "ARGB (A,R,G,B 0–255):";
            string lblHsvText = "HSV (H,S,V where H=0–360, S/V=0–100):";
            string lblHslText = "HSL (H,S,L where H=0–360, S/L=0–100):";
            string lblCmykText = "CMYK (C,M,Y,K 0–100):";
            string lblXnaText = "XNA Name (e.g. Red, CornflowerBlue):";

            int margin = 12;
            int top = 8;
            int fieldWidth = 160;
            int buttonWidth = 58;
            int rowH = 35;
            int rowGap = 6;
            int sectionGap = 12;

            // Auto-size left label column so nothing is truncated
            const int labelGap = 14;
            int labelColWidth = 0;
            string[] labelTexts = { lblHexRgbText, lblHexArgbText, lblUIntText, lblRgbText, lblArgbText, lblHsvText, lblHslText, lblCmykText, lblXnaText };
            foreach (string t in labelTexts)
            {
                Size sz = TextRenderer.MeasureText(t, Font);
                labelColWidth = Math.Max(labelColWidth, sz.Width);
            }

            int fieldLeft = margin + labelColWidth + labelGap;
            int useBtnLeft = fieldLeft + fieldWidth + 10;

            lblPreview = new Label
            {
                Text = lblPreviewText,
                AutoSize = true,
                Left = margin,
                Top = top,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };

            lblHexRgb = new Label
            {
                Text = lblHexRgbText,
                Left = margin,
                Top = top + 36,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtHexRgb = new TextBox
            {
                Left = fieldLeft,
                Top = top + 32,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            pnlPreview = new Panel
            {
                Left = fieldLeft,
                Top = top,
                Width = txtHexRgb.Width,
                Height = 24,
                BorderStyle = BorderStyle.FixedSingle
            };
            btnUseHexRgb = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = top + 36,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseHexRgb.Click += btnUseHexRgb_Click;

            int vStep = txtHexRgb.Height + rowGap;

            int yHexARGB = top + 36 + vStep;
            lblHexArgb = new Label
            {
                Text = lblHexArgbText,
                Left = margin,
                Top = yHexARGB + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtHexArgb = new TextBox
            {
                Left = fieldLeft,
                Top = yHexARGB,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseHexArgb = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yHexARGB,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseHexArgb.Click += btnUseHexArgb_Click;

            int yUInt = yHexARGB + vStep;
            lblUInt = new Label
            {
                Text = lblUIntText,
                Left = margin,
                Top = yUInt + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtUInt = new TextBox
            {
                Left = fieldLeft,
                Top = yUInt,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseUInt = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yUInt,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseUInt.Click += btnUseUInt_Click;

            int yRGB = yUInt + vStep;
            lblRgb = new Label
            {
                Text = lblRgbText,
                Left = margin,
                Top = yRGB + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtRgb = new TextBox
            {
                Left = fieldLeft,
                Top = yRGB,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseRgb = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yRGB,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseRgb.Click += btnUseRgb_Click;

            int yARGB = yRGB + vStep;
            lblArgb = new Label
            {
                Text = lblArgbText,
                Left = margin,
                Top = yARGB + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtArgb = new TextBox
            {
                Left = fieldLeft,
                Top = yARGB,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseArgb = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yARGB,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseArgb.Click += btnUseArgb_Click;

            int yHSV = yARGB + vStep;
            lblHsv = new Label
            {
                Text = lblHsvText,
                Left = margin,
                Top = yHSV + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtHsv = new TextBox
            {
                Left = fieldLeft,
                Top = yHSV,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseHsv = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yHSV,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseHsv.Click += btnUseHsv_Click;

            int yHSL = yHSV + vStep;
            lblHsl = new Label
            {
                Text = lblHslText,
                Left = margin,
                Top = yHSL + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtHsl = new TextBox
            {
                Left = fieldLeft,
                Top = yHSL,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseHsl = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yHSL,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseHsl.Click += btnUseHsl_Click;

            int yCMYK = yHSL + vStep;
            lblCmyk = new Label
            {
                Text = lblCmykText,
                Left = margin,
                Top = yCMYK + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtCmyk = new TextBox
            {
                Left = fieldLeft,
                Top = yCMYK,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseCmyk = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yCMYK,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseCmyk.Click += btnUseCmyk_Click;

            int yXna = yCMYK + vStep;
            lblXna = new Label
            {
                Text = lblXnaText,
                Left = margin,
                Top = yXna + 4,
                AutoSize = true,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            txtXna = new TextBox
            {
                Left = fieldLeft,
                Top = yXna,
                Width = fieldWidth,
                BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseXna = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Use),
                Left = useBtnLeft,
                Top = yXna,
                Width = buttonWidth,
                Height = txtHexRgb.Height,
                BackColor = ConfigManager.sFormDarkMode ? Color.DarkMagenta : Color.White,
                ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black
            };
            btnUseXna.Click += btnUseXna_Click;

            int yRow = yXna + vStep + sectionGap;

            int clientW = useBtnLeft + buttonWidth + margin;

            btnPick = new Button
            {
                Text = GameBase.Mode == OsuModes.Edit? "Old Color Picker" : LocalisationManager.GetString(OsuString.GaldaRexPainter_ColorPicker),
                Left = margin,
                Top = yRow,
                Width = (GameBase.Mode == OsuModes.Edit)? 160 : 130,
                Height = rowH
            };
            btnPick.Click += btnPick_Click;
            btnPick.BackColor = ConfigManager.sFormDarkMode ? Color.DarkViolet : Color.White;
            btnPick.ForeColor = ConfigManager.sFormDarkMode ? Color.White : SystemColors.ControlText;

            btnCancel = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Cancel),
                Width = 100,
                Height = rowH,
                Top = yRow,
                Left = clientW - margin - 100,
                DialogResult = DialogResult.Cancel
            };
            btnCancel.BackColor = ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White;
            btnCancel.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            
            btnOK = new Button
            {
                Text = LocalisationManager.GetString(OsuString.General_Okay),
                Width = 90,
                Height = rowH,
                Top = yRow,
                Left = btnCancel.Left - 8 - 90,
                DialogResult = DialogResult.OK
            };
            btnOK.BackColor = ConfigManager.sFormDarkMode ? Color.DarkGreen : Color.White;
            btnOK.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;

            ClientSize = new Size(clientW, btnCancel.Bottom + margin);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            Controls.Add(lblPreview);
            Controls.Add(pnlPreview);
            Controls.Add(lblHexRgb);
            Controls.Add(txtHexRgb);
            Controls.Add(btnUseHexRgb);
            Controls.Add(lblHexArgb);
            Controls.Add(txtHexArgb);
            Controls.Add(btnUseHexArgb);
            Controls.Add(lblUInt);
            Controls.Add(txtUInt);
            Controls.Add(btnUseUInt);
            Controls.Add(lblRgb);
            Controls.Add(txtRgb);
            Controls.Add(btnUseRgb);
            Controls.Add(lblArgb);
            Controls.Add(txtArgb);
            Controls.Add(btnUseArgb);
            Controls.Add(lblHsv);
            Controls.Add(txtHsv);
            Controls.Add(btnUseHsv);
            Controls.Add(lblHsl);
            Controls.Add(txtHsl);
            Controls.Add(btnUseHsl);
            Controls.Add(lblCmyk);
            Controls.Add(txtCmyk);
            Controls.Add(btnUseCmyk);
            Controls.Add(lblXna);
            Controls.Add(txtXna);
            Controls.Add(btnUseXna);
            Controls.Add(btnPick);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
        }

        /// <summary>
        /// Rewrites the preview and eight boxes from SelectedColor and leaves the name box as
        /// typed. Only the ARGB-style boxes carry alpha. For opaque (255,128,0) they read #FF8000,
        /// #FFFF8000, 4294934528, 255,128,0, 255,255,128,0, 30,100,100, 30,100,50 and 0,50,100,0.
        /// </summary>
        private void RefreshFieldsFromColor()
        {
            pnlPreview.BackColor = SelectedColor;

            // Hex RGB
            txtHexRgb.Text =
                "#" +
                SelectedColor.R.ToString("X2", CultureInfo.InvariantCulture) +
                SelectedColor.G.ToString("X2", CultureInfo.InvariantCulture) +
                SelectedColor.B.ToString("X2", CultureInfo.InvariantCulture);

            // Hex ARGB
            txtHexArgb.Text =
                "#" +
                SelectedColor.A.ToString("X2", CultureInfo.InvariantCulture) +
                SelectedColor.R.ToString("X2", CultureInfo.InvariantCulture) +
                SelectedColor.G.ToString("X2", CultureInfo.InvariantCulture) +
                SelectedColor.B.ToString("X2", CultureInfo.InvariantCulture);

            // UInt (AARRGGBB)
            uint argbUint = ((uint)SelectedColor.A << 24) | ((uint)SelectedColor.R << 16) | ((uint)SelectedColor.G << 8) | ((uint)SelectedColor.B);
            // Packing in uint lets an alpha of 128 or more give a value above int.MaxValue instead
            // of a negative number; the box shows it in decimal, not hex.
            txtUInt.Text = argbUint.ToString(CultureInfo.InvariantCulture);

            // RGB
            txtRgb.Text = SelectedColor.R + "," + SelectedColor.G + "," + SelectedColor.B;
            txtArgb.Text = SelectedColor.A + "," + SelectedColor.R + "," + SelectedColor.G + "," + SelectedColor.B;

            // HSV
            RgbToHsv(SelectedColor.R, SelectedColor.G, SelectedColor.B, out double h, out double s, out double v);
            // Hue is shown in whole degrees and the other two as whole percentages, so a hue of
            // 359.6 shows as 360, which the HSV Use button wraps back to 0.
            txtHsv.Text = Round(h) + "," + Round(s * 100) + "," + Round(v * 100);

            // HSL
            RgbToHsl(SelectedColor.R, SelectedColor.G, SelectedColor.B, out double h2, out double s2, out double l2);
            txtHsl.Text = Round(h2) + "," + Round(s2 * 100) + "," + Round(l2 * 100);

            // CMYK
            RgbToCmyk(SelectedColor.R, SelectedColor.G, SelectedColor.B, out double c, out double m, out double y, out double k);
            // K comes from the brightest channel, so pure black shows 0,0,0,100.
            txtCmyk.Text = Round(c * 100) + "," + Round(m * 100) + "," + Round(y * 100) + "," + Round(k * 100);
        }

        /// <summary>
        /// Math.Round rounds halves to even (2.5 gives 2). The invariant culture keeps a locale
        /// separator out of the comma-separated text.
        /// </summary>
        private static string Round(double d) => Math.Round(d, 0).ToString(CultureInfo.InvariantCulture);

        // -------- Parsing helpers --------

        private static string StripHexPrefix(string s)
        {
            // Trims, then drops a leading '#', then a leading 0x, so "#FF8000", "0xFF8000" and "
            // FF8000" all reduce to FF8000.
            s = s.Trim();
            if (s.StartsWith("#"))
                s = s.Substring(1);
            if (s.StartsWith("0x") || s.StartsWith("0X"))
                s = s.Substring(2);
            return s;
        }

        /// <summary>
        /// Only lengths 3 and 4 are expanded, e.g. F80 becomes FF8800. Other lengths pass through
        /// unchanged for the caller's length check to judge.
        /// </summary>
        private static string ExpandHexShorthand(string hex)
        {
            // supports #RGB -> #RRGGBB, #ARGB -> #AARRGGBB
            if (hex.Length == 3)
            {
                return new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
            }
            if (hex.Length == 4)
            {
                return new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2], hex[3], hex[3] });
            }
            return hex;
        }

        /// <summary>
        /// Splits on commas and spaces with empty entries dropped, so "255,128,0", "255 128 0" and
        /// "255, 128, 0" all parse. The count must match exactly, and any parse failure, including
        /// a number beyond int range, lands in the catch and returns false.
        /// </summary>
        private static bool TryParseCsvInt(string s, int expected, out int[] vals)
        {
            vals = null;
            try
            {
                var parts = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != expected)
                    return false;

                vals = new int[expected];
                for (int i = 0; i < expected; i++)
                    vals[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits the same way as the int version but trims trailing percent signs and reads '.' as
        /// the decimal point, so "0, 50%, 100%, 0" parses. A comma can never act as a decimal
        /// separator because it separates values.
        /// </summary>
        private static bool TryParseCsvDouble(string s, int expected, out double[] vals)
        {
            vals = null;
            try
            {
                var parts = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != expected)
                    return false;

                vals = new double[expected];
                for (int i = 0; i < expected; i++)
                {
                    string p = parts[i].TrimEnd('%');
                    vals[i] = double.Parse(p, CultureInfo.InvariantCulture);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rounds halves to even, so 127.5 gives 128 and 126.5 gives 126. Clamping first keeps
        /// out-of-range conversion results away from Color.FromArgb, which throws for values
        /// outside 0–255.
        /// </summary>
        private static int ClampByte(double v)
        {
            if (v < 0) v = 0;
            if (v > 255) v = 255;
            return (int)Math.Round(v, 0);
        }

        // -------- Apply buttons --------

        private void btnUseHexRgb_Click(object sender, EventArgs e)
        {
            // Expansion runs before the length check, so F80 is accepted as FF8800, while a
            // four-digit shorthand becomes eight digits and is rejected here.
            string hex = ExpandHexShorthand(StripHexPrefix(txtHexRgb.Text));
            try
            {
                // A wrong length throws into the same catch as a bad hex digit, so both show one
                // message.
                if (hex.Length != 6)
                    throw new Exception();

                // Two hex digits always parse to 0–255, so no clamping is needed before FromArgb.
                int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                // This row always yields an opaque color.
                SelectedColor = Color.FromArgb(255, r, g, b);
                RefreshFieldsFromColor();
            }
            catch
            {
                MessageBox.Show(this, "Invalid #RRGGBB (or #RGB).", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnUseHexArgb_Click(object sender, EventArgs e)
        {
            string hex = ExpandHexShorthand(StripHexPrefix(txtHexArgb.Text));
            try
            {
                // Needs eight digits after expansion, so #AARRGGBB and #ARGB pass, while #RRGGBB
                // is rejected rather than read as opaque.
                if (hex.Length != 8)
                    throw new Exception();

                int a = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int r = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int g = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int b = int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                SelectedColor = Color.FromArgb(a, r, g, b);
                RefreshFieldsFromColor();
            }
            catch
            {
                MessageBox.Show(this, "Invalid #AARRGGBB (or #ARGB).", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnUseUInt_Click(object sender, EventArgs e)
        {
            try
            {
                // uint.Parse rejects negative numbers, hex digits and values above 4294967295, and
                // all of these are caught below. For example, 4278190335 (0xFF0000FF) splits into
                // A=255, R=0, G=0, B=255.
                uint u = uint.Parse(txtUInt.Text.Trim(), CultureInfo.InvariantCulture);
                int a = (int)((u >> 24) & 0xFF);
                int r = (int)((u >> 16) & 0xFF);
                int g = (int)((u >> 8) & 0xFF);
                int b = (int)(u & 0xFF);
                SelectedColor = Color.FromArgb(a, r, g, b);
                RefreshFieldsFromColor();
            }
            catch
            {
                MessageBox.Show(this, "Invalid uint AARRGGBB value.", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnUseRgb_Click(object sender, EventArgs e)
        {
            // Anything other than exactly three integers shows the format hint and leaves the
            // color unchanged.
            if (!TryParseCsvInt(txtRgb.Text, 3, out int[] vals))
            {
                MessageBox.Show(this, "Enter RGB as R,G,B (0–255).", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Out-of-range parts are clamped rather than rejected, so 300,-5,128 applies as
            // 255,0,128.
            for (int i = 0; i < 3; i++)
            {
                if (vals[i] < 0) vals[i] = 0;
                if (vals[i] > 255) vals[i] = 255;
            }

            SelectedColor = Color.FromArgb(255, vals[0], vals[1], vals[2]);
            RefreshFieldsFromColor();
        }

        private void btnUseArgb_Click(object sender, EventArgs e)
        {
            // The order is A,R,G,B, matching what RefreshFieldsFromColor writes into this box.
            if (!TryParseCsvInt(txtArgb.Text, 4, out int[] vals))
            {
                MessageBox.Show(this, "Enter ARGB as A,R,G,B (0–255).", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                if (vals[i] < 0) vals[i] = 0;
                if (vals[i] > 255) vals[i] = 255;
            }

            SelectedColor = Color.FromArgb(vals[0], vals[1], vals[2], vals[3]);
            RefreshFieldsFromColor();
        }

        private void btnUseHsv_Click(object sender, EventArgs e)
        {
            if (!TryParseCsvDouble(txtHsv.Text, 3, out double[] vals))
            {
                MessageBox.Show(this, "Enter HSV as H,S,V where H=0–360, S/V=0–100.", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            double h = vals[0];
            // S and V are typed as percentages and scaled to 0–1 here.
            double s = vals[1] / 100.0;
            double v = vals[2] / 100.0;

            // A negative hue is clamped to 0 rather than wrapped, while 360 and above wrap, so 390
            // becomes 30 and 360 becomes 0. This keeps h/60 inside the six sectors HsvToRgb tests.
            if (h < 0) h = 0;
            if (h >= 360) h %= 360;
            if (s < 0) s = 0;
            if (s > 1) s = 1;
            if (v < 0) v = 0;
            if (v > 1) v = 1;

            HsvToRgb(h, s, v, out int r, out int g, out int b);
            SelectedColor = Color.FromArgb(255, r, g, b);
            RefreshFieldsFromColor();
        }

        private void btnUseHsl_Click(object sender, EventArgs e)
        {
            if (!TryParseCsvDouble(txtHsl.Text, 3, out double[] vals))
            {
                MessageBox.Show(this, "Enter HSL as H,S,L where H=0–360, S/L=0–100.", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            double h = vals[0];
            double s = vals[1] / 100.0;
            double l = vals[2] / 100.0;

            // Uses the same ranges as HSV: hue is clamped below and wrapped above, and S and L are
            // clamped to 0–1 before HslToRgb.
            if (h < 0) h = 0;
            if (h >= 360) h %= 360;
            if (s < 0) s = 0;
            if (s > 1) s = 1;
            if (l < 0) l = 0;
            if (l > 1) l = 1;

            HslToRgb(h, s, l, out int r, out int g, out int b);
            SelectedColor = Color.FromArgb(255, r, g, b);
            RefreshFieldsFromColor();
        }

        private void btnUseCmyk_Click(object sender, EventArgs e)
        {
            if (!TryParseCsvDouble(txtCmyk.Text, 4, out double[] vals))
            {
                MessageBox.Show(this, "Enter CMYK as C,M,Y,K (0–100). '%' optional.", LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Each percentage is scaled and clamped to 0–1, then each channel is
            // 255·(1−ink)·(1−K). For 0,50,100,0 that gives R=255, G=127.5 rounded to 128, and B=0.
            double c = Clamp01(vals[0] / 100.0);
            double m = Clamp01(vals[1] / 100.0);
            double y = Clamp01(vals[2] / 100.0);
            double k = Clamp01(vals[3] / 100.0);

            int r = ClampByte(255.0 * (1 - c) * (1 - k));
            int g = ClampByte(255.0 * (1 - m) * (1 - k));
            int b = ClampByte(255.0 * (1 - y) * (1 - k));

            SelectedColor = Color.FromArgb(255, r, g, b);
            RefreshFieldsFromColor();
        }

        private void btnUseXna_Click(object sender, EventArgs e)
        {
            // Matching ignores case, spaces, underscores and hyphens, so "cornflower blue" finds
            // CornflowerBlue. The named color's own alpha is kept.
            if (!TryParseXnaName(txtXna.Text, out var gdi))
            {
                MessageBox.Show(this, LocalisationManager.GetString(OsuString.GaldaRexPainter_UnknownXNAColorName), LocalisationManager.GetString(OsuString.General_Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            SelectedColor = gdi;
            RefreshFieldsFromColor();
        }

        private void btnPick_Click(object sender, EventArgs e)
        {
            // The dialog starts on the current color, opens fully expanded and is disposed by the
            // using block. Cancelling it leaves SelectedColor and every field untouched.
            using (var dlg = new ColorDialog())
            {
                dlg.FullOpen = true;
                dlg.Color = SelectedColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    SelectedColor = dlg.Color;
                    RefreshFieldsFromColor();
                }
            }
        }

        // -------- Conversions --------

        private static double Clamp01(double x)
        {
            if (x < 0) return 0.0;
            if (x > 1) return 1.0;
            return x;
        }

        /// <summary>
        /// Returns h in [0,360) degrees and s and v in [0,1]. Hue depends on which channel is
        /// largest. On the red branch the % 6 can stay negative, and the +360 below corrects it.
        /// For (255,128,0): max 1, min 0, d 1, h ≈ 30.1, s 1, v 1.
        /// </summary>
        private static void RgbToHsv(int r, int g, int b, out double h, out double s, out double v)
        {
            double rf = r / 255.0, gf = g / 255.0, bf = b / 255.0;
            double max = Math.Max(rf, Math.Max(gf, bf));
            double min = Math.Min(rf, Math.Min(gf, bf));
            double d = max - min;

            // For grays all channels are equal and d is 0, so hue is set to 0 instead of dividing
            // by zero.
            if (d == 0) h = 0;
            else if (max == rf) h = 60.0 * (((gf - bf) / d) % 6.0);
            else if (max == gf) h = 60.0 * (((bf - rf) / d) + 2.0);
            else h = 60.0 * (((rf - gf) / d) + 4.0);

            if (h < 0) h += 360.0;
            // Black has max 0, so saturation is 0 instead of a division by zero.
            s = max == 0 ? 0 : d / max;
            v = max;
        }

        /// <summary>
        /// c is the chroma, x is the middle component and m is the amount added to every channel,
        /// and hp selects one of six 60-degree sectors. For h 30, s 1, v 1: c 1, x 0.5, m 0, sector
        /// 0, giving 255, 127.5→128, 0.
        /// </summary>
        private static void HsvToRgb(double h, double s, double v, out int r, out int g, out int b)
        {
            double c = v * s;
            double x = c * (1 - Math.Abs((h / 60.0) % 2.0 - 1.0));
            double m = v - c;

            double rf, gf, bf;
            double hp = h / 60.0;

            if (0 <= hp && hp < 1) { rf = c; gf = x; bf = 0; }
            else if (1 <= hp && hp < 2) { rf = x; gf = c; bf = 0; }
            else if (2 <= hp && hp < 3) { rf = 0; gf = c; bf = x; }
            else if (3 <= hp && hp < 4) { rf = 0; gf = x; bf = c; }
            else if (4 <= hp && hp < 5) { rf = x; gf = 0; bf = c; }
            else { rf = c; gf = 0; bf = x; }

            r = ClampByte((rf + m) * 255.0);
            g = ClampByte((gf + m) * 255.0);
            b = ClampByte((bf + m) * 255.0);
        }

        /// <summary>
        /// Shares RgbToHsv's hue formula. Lightness is the mean of max and min, and saturation
        /// divides d by 1−|2l−1|, which is zero only for pure black or white, both already caught
        /// by d == 0. For (255,128,0): h ≈ 30.1, s 1, l 0.5.
        /// </summary>
        private static void RgbToHsl(int r, int g, int b, out double h, out double s, out double l)
        {
            double rf = r / 255.0, gf = g / 255.0, bf = b / 255.0;

            double max = Math.Max(rf, Math.Max(gf, bf));
            double min = Math.Min(rf, Math.Min(gf, bf));
            double d = max - min;

            l = (max + min) / 2.0;

            if (d == 0) h = 0;
            else if (max == rf) h = 60.0 * (((gf - bf) / d) % 6.0);
            else if (max == gf) h = 60.0 * (((bf - rf) / d) + 2.0);
            else h = 60.0 * (((rf - gf) / d) + 4.0);

            if (h < 0) h += 360.0;
            if (d == 0) s = 0;
            else s = d / (1.0 - Math.Abs(2.0 * l - 1.0));

            s = Clamp01(s);
        }

        /// <summary>
        /// Chroma is largest at l 0.5 and shrinks toward 0 and 1: with s 1 it is 1 at l 0.5 and 0.5
        /// at l 0.25. m = l − c/2 lifts every channel, and h 30, s 1, l 0.5 maps back to 255,128,0.
        /// </summary>
        private static void HslToRgb(double h, double s, double l, out int r, out int g, out int b)
        {
            double c = (1.0 - Math.Abs(2.0 * l - 1.0)) * s;
            double x = c * (1 - Math.Abs((h / 60.0) % 2.0 - 1.0));
            double m = l - c / 2.0;

            double rf, gf, bf;
            double hp = h / 60.0;

            if (0 <= hp && hp < 1) { rf = c; gf = x; bf = 0; }
            else if (1 <= hp && hp < 2) { rf = x; gf = c; bf = 0; }
            else if (2 <= hp && hp < 3) { rf = 0; gf = c; bf = x; }
            else if (3 <= hp && hp < 4) { rf = 0; gf = x; bf = c; }
            else if (4 <= hp && hp < 5) { rf = x; gf = 0; bf = c; }
            else { rf = c; gf = 0; bf = x; }

            r = ClampByte((rf + m) * 255.0);
            g = ClampByte((gf + m) * 255.0);
            b = ClampByte((bf + m) * 255.0);
        }

        /// <summary>
        /// K is 1 minus the brightest channel, and C, M and Y are each channel's shortfall divided
        /// by 1−K. Pure black is handled separately because 1−K would be 0 there, and it returns
        /// 0,0,0,1. For (255,128,0): K 0, C 0, M ≈ 0.498, Y 1.
        /// </summary>
        private static void RgbToCmyk(int r, int g, int b, out double c, out double m, out double y, out double k)
        {
            double rf = r / 255.0, gf = g / 255.0, bf = b / 255.0;
            double max = Math.Max(rf, Math.Max(gf, bf));
            k = 1.0 - max;

            if (max == 0) { c = 0; m = 0; y = 0; k = 1; }
            else
            {
                c = (1 - rf - k) / (1 - k);
                m = (1 - gf - k) / (1 - k);
                y = (1 - bf - k) / (1 - k);
            }

            c = Clamp01(c);
            m = Clamp01(m);
            y = Clamp01(y);
            k = Clamp01(k);
        }

        // -------- XNA names (scan) --------

        private static Dictionary<string, System.Drawing.Color> BuildXnaNameCache()
        {
            // With this comparer "red", "RED" and "Red" are one key, so each spelling is stored
            // once.
            Dictionary<string, System.Drawing.Color> dict = new Dictionary<string, System.Drawing.Color>(StringComparer.InvariantCultureIgnoreCase);

            // The names and values come from reflecting over the XNA Color type, so the table
            // lists exactly the named colors that type exposes.
            Type t = typeof(Microsoft.Xna.Framework.Graphics.Color);

            // Static fields: Red, Blue, Gray, CornflowerBlue, etc.
            foreach (var fi in t.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Static fields of other types are skipped; only those holding a Color are kept.
                if (fi.FieldType != t) continue;
                // A static field is read with a null target, and the boxed value is unboxed to the
                // XNA struct.
                var v = (Microsoft.Xna.Framework.Graphics.Color)fi.GetValue(null);
                AddName(dict, fi.Name, XnaToGdi(v));
            }

            // Static properties: rare in XNA, but safe to support.
            foreach (var pi in t.GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                if (!pi.CanRead) continue;
                if (pi.PropertyType != t) continue;
                // Indexed properties are skipped because they cannot be read without arguments.
                if (pi.GetIndexParameters().Length != 0) continue;
                var v = (Microsoft.Xna.Framework.Graphics.Color)pi.GetValue(null, null);
                AddName(dict, pi.Name, XnaToGdi(v));
            }

            // Runs after all names are added, so grey spellings come from the full set.
            EnsureGreyAliases(dict);
            return dict;
        }

        /// <summary>
        /// Stores the color under its normalized and its raw name; with the case-insensitive
        /// comparer these are one key unless the raw name holds spaces, underscores or hyphens. An
        /// existing key is never overwritten, so the first member reflected with a given name wins.
        /// </summary>
        private static void AddName(Dictionary<string, Color> dict, string rawName, Color c)
        {
            string norm = NormalizeName(rawName);
            if (!dict.ContainsKey(norm))
                dict[norm] = c;

            // Keep original too (helps FromName fallback)
            if (!dict.ContainsKey(rawName))
                dict[rawName] = c;
        }

        private static void EnsureGreyAliases(Dictionary<string, Color> dict)
        {
            // If XNA defines LightGray etc., add gray/grey variants if missing.
            var toAdd = new List<KeyValuePair<string, Color>>();
            // Candidates go into a separate list because adding to a Dictionary while enumerating
            // it throws InvalidOperationException.
            foreach (var kvp in dict)
            {
                if (kvp.Key.IndexOf("gray", StringComparison.InvariantCultureIgnoreCase) < 0)
                    continue;

                // Handles lower-case and capitalised spellings, e.g. LightGray yields LightGrey. A
                // key such as LIGHTGRAY passes the case-insensitive test, comes back unchanged and
                // is skipped as already present.
                string altKey = kvp.Key.Replace("gray", "grey").Replace("Gray", "Grey");
                if (!dict.ContainsKey(altKey))
                    toAdd.Add(new KeyValuePair<string, Color>(altKey, kvp.Value));
            }

            for (int i = 0; i < toAdd.Count; i++)
            {
                var it = toAdd[i];
                // Checked again because two source keys can produce the same alias.
                if (!dict.ContainsKey(it.Key))
                    dict[it.Key] = it.Value;
            }
        }

        /// <summary>
        /// Null becomes the empty string. Spaces, underscores and hyphens are removed, but case is
        /// kept for the dictionary comparer to handle, so " Light_Sky-Blue " becomes LightSkyBlue.
        /// </summary>
        private static string NormalizeName(string s)
        {
            s = (s ?? "").Trim();
            s = s.Replace(" ", "").Replace("_", "").Replace("-", "");
            return s;
        }

        /// <summary>
        /// Copies all four channels, alpha included, into a System.Drawing color.
        /// </summary>
        private static System.Drawing.Color XnaToGdi(Microsoft.Xna.Framework.Graphics.Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// Tries the reflected table with the normalized key first. It then tries System.Drawing's
        /// own name lookup, first on the trimmed text as typed and then on the normalized key. gdi
        /// is Empty whenever false is returned.
        /// </summary>
        private static bool TryParseXnaName(string name, out System.Drawing.Color gdi)
        {
            gdi = System.Drawing.Color.Empty;
            if (name == null) return false;

            string key = NormalizeName(name);

            if (XnaNameToGdi.TryGetValue(key, out var c))
            {
                gdi = c;
                return true;
            }

            // Fallback: WinForms-level colors
            Color named = Color.FromName(name.Trim());
            if (named.IsKnownColor)
            {
                gdi = named;
                return true;
            }

            // This second lookup gives spaced or hyphenated input a match against System.Drawing
            // names.
            named = Color.FromName(key);
            if (named.IsKnownColor)
            {
                gdi = named;
                return true;
            }

            return false;
        }
    }
}
