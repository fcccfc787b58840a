/*
 * Shows a modal dialog that lets the user edit a fixed palette of 28 colours and names, then
 * returns edited copies. EditPalette is the entry point. It builds the form, whose constructor
 * normalises the inputs into 28-entry arrays before InitializeComponent creates the window and
 * buttons and BuildRows creates one row of controls per entry. The per-entry controls sit in four
 * parallel arrays indexed by palette position, and each clickable control stores that position in
 * its Tag so the handlers can reach its siblings. The picker handlers keep a row's swatch and
 * colour text in step, while typed text is only read when OK is pressed, and results are published
 * only if all 28 rows parse.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using osu.Configuration;
using osu.Localisation;
using osu_common.Helpers;
namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal sealed class PaletteEditorForm : pForm
    {
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel panelScroll;
        private Button btnOK;
        private Button btnCancel;
        private Button btnResetDefaults;
        /// <summary>
        /// Filled by BuildRows; index i in each of these four arrays belongs to palette entry i, so
        /// all of them must stay PALETTE_LEN long.
        /// </summary>
        private PictureBox[] _swatches;
        private TextBox[] _txtColor;
        private TextBox[] _txtName;
        private Button[] _btnEdit;
        /// <summary>
        /// Sizes every array in the form; the loops in the constructor, BuildRows,
        /// btnResetDefaults_Click and btnOK_Click all run from 0 to PALETTE_LEN - 1.
        /// </summary>
        private const int PALETTE_LEN = 28;
        /// <summary>
        /// Normalised copies of the caller's input, always exactly PALETTE_LEN long; they only seed
        /// the controls and are not changed afterwards.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Color[] _initialColors;
        private string[] _initialNames;
        /// <summary>
        /// Set by btnOK_Click only after every row parses; they stay null if the dialog closes any
        /// other way.
        /// </summary>
        internal Microsoft.Xna.Framework.Graphics.Color[] ResultColors;
        internal string[] ResultNames;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// colors and names may be null or of any length: extra entries are ignored and missing
        /// ones filled in, and the arrays passed in are never written to.
        /// </summary>
        public PaletteEditorForm(Microsoft.Xna.Framework.Graphics.Color[] colors, string[] names)
        {
            _initialColors = new Microsoft.Xna.Framework.Graphics.Color[PALETTE_LEN];
            _initialNames = new string[PALETTE_LEN];
            for (int i = 0; i < PALETTE_LEN; i++)
            {
                // A missing colour becomes XNA Color(255, 255, 255, 0), white with zero alpha,
                // which the hex field then shows as #00FFFFFF.
                Microsoft.Xna.Framework.Graphics.Color c = (colors != null && i < colors.Length) ? colors[i] : new Microsoft.Xna.Framework.Graphics.Color(255, 255, 255, 0);
                _initialColors[i] = c;
                // An empty or missing name falls back to the localised colour word plus the
                // 1-based position, so index 4 gets the suffix 5; the same rule is repeated in
                // btnResetDefaults_Click and btnOK_Click.
                string n = (names != null && i < names.Length && !string.IsNullOrEmpty(names[i])) ? names[i] : LocalisationManager.GetString(OsuString.GaldaRexPainter_Color) + (i + 1).ToString(CultureInfo.InvariantCulture);
                _initialNames[i] = n;
            }

            // BuildRows adds its rows to panelScroll, so it must run after InitializeComponent has
            // created that panel.
            InitializeComponent();
            BuildRows();
        }

        /// <summary>
        /// Creates the window, the scrolling panel and the three bottom buttons; the rows are added
        /// later by BuildRows. Dark-mode colours are read from ConfigManager.sFormDarkMode once, at
        /// construction.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Text = LocalisationManager.GetString(OsuString.GaldaRexPainter_CustomPallete);
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(700, 560);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowIcon     = false;
            this.ShowInTaskbar = false;

            panelScroll = new Panel();
            panelScroll.Location = new Point(8, 8);
            panelScroll.Size = new Size(680, 500);
            panelScroll.AutoScroll = true;

            // Buttons
            btnOK = new Button();
            btnOK.Text = LocalisationManager.GetString(OsuString.General_Okay);
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(8, 516);
            btnOK.Size = new Size(160, 32);
            btnOK.Click += new System.EventHandler(this.btnOK_Click);

            btnOK.BackColor = (ConfigManager.sFormDarkMode ? Color.DarkGreen : Color.White);
            btnOK.ForeColor = (ConfigManager.sFormDarkMode ? Color.White : Color.Black);

            btnCancel = new Button();
            btnCancel.Text = LocalisationManager.GetString(OsuString.General_Cancel);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(176, 516);
            btnCancel.Size = new Size(160, 32);

            btnCancel.BackColor = (ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White);
            btnCancel.ForeColor = (ConfigManager.sFormDarkMode ? Color.White : Color.Black);

            btnResetDefaults = new Button();
            btnResetDefaults.Text = LocalisationManager.GetString(OsuString.GaldaRexPainter_ResetPalleteNames);
            btnResetDefaults.Location = new Point(344, 516);
            btnResetDefaults.Size = new Size(284, 32);
            btnResetDefaults.Click += new System.EventHandler(this.btnResetDefaults_Click);

            btnResetDefaults.BackColor = (ConfigManager.sFormDarkMode ? Color.DarkViolet : Color.White);
            btnResetDefaults.ForeColor = (ConfigManager.sFormDarkMode ? Color.White : Color.Black);

            if (ConfigManager.sFormDarkMode)
            {
                this.BackColor = osu.Constants.General.darkModeBackground;
            }

            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            this.Controls.Add(panelScroll);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnResetDefaults);
        }

        /// <summary>
        /// Lays out one 32-pixel row per entry with a 2-pixel gap, so row i starts at y = 34 * i.
        /// The last row (i = 27) starts at 918 and the stack is 952 pixels tall, more than the
        /// 500-pixel panel, which therefore scrolls because AutoScroll is on.
        /// </summary>
        private void BuildRows()
        {
            _swatches  = new PictureBox[PALETTE_LEN];
            _txtColor  = new TextBox[PALETTE_LEN];
            _txtName   = new TextBox[PALETTE_LEN];
            _btnEdit   = new Button[PALETTE_LEN];

            int i;
            int rowH = 32;
            int y = 0;

            for (i = 0; i < PALETTE_LEN; i++)
            {
                Panel row = new Panel();
                row.Left  = 0;
                row.Top   = y;
                // Rows are 20 pixels narrower than the panel's client area and are anchored to
                // both sides.
                row.Width = panelScroll.ClientSize.Width - 20;
                row.Height = rowH;
                row.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

                Label lbl = new Label();
                lbl.Text = (i + 1).ToString(CultureInfo.InvariantCulture) + ".";
                lbl.AutoSize = true;
                lbl.Left = 6;
                lbl.Top  = 8;

                PictureBox swatch = new PictureBox();
                swatch.BorderStyle = BorderStyle.FixedSingle;
                swatch.Width  = 28;
                swatch.Height = 28;
                swatch.Left   = 36;
                swatch.Top    = 2;
                swatch.BackColor = ToGdi(_initialColors[i]);
                swatch.Cursor = Cursors.Hand;
                // Holds the boxed row index that swatch_Click unboxes to reach the matching text
                // box.
                swatch.Tag = i;
                swatch.Click += new EventHandler(this.swatch_Click);

                TextBox txtHex = new TextBox();
                txtHex.Left = 74;
                txtHex.Top  = 6;
                txtHex.Width  = 180;
                // The field starts in the same text form the pickers write back, so an untouched
                // field parses back to the initial colour on OK.
                txtHex.Text = FormatHexARGB(ToGdi(_initialColors[i]));

                Label name = new Label();
                name.Text = LocalisationManager.GetString(OsuString.GaldaRexPainter_Name);
                name.AutoSize = true;
                name.Left = 264;
                name.Top  = 9;

                TextBox txtName = new TextBox();
                txtName.Left = 320;
                txtName.Top  = 6;
                txtName.Width = 190;
                txtName.Text = _initialNames[i];

                Button btn = new Button();
                btn.Text = LocalisationManager.GetString(OsuString.GaldaRexPainter_EditColor);
                btn.Left = 526;
                btn.Top  = 4;
                btn.Width= 100;
                btn.Height=24;
                // Same row-index Tag as the swatch, read back by btnEdit_Click.
                btn.Tag = i;
                btn.Click += new EventHandler(this.btnEdit_Click);

                if (ConfigManager.sFormDarkMode)
                {
                    txtHex.BackColor = osu.Constants.General.darkModeBackgroundItem;
                    txtHex.ForeColor = Color.White;

                    txtName.BackColor = osu.Constants.General.darkModeBackgroundItem;
                    txtName.ForeColor = Color.White;

                    name.BackColor = osu.Constants.General.darkModeBackground;
                    name.ForeColor = Color.White;

                    lbl.BackColor = osu.Constants.General.darkModeBackground;
                    lbl.ForeColor = Color.White;

                    btn.BackColor = Color.DarkBlue;
                    btn.ForeColor = Color.White;
                }

                row.Controls.Add(lbl);
                row.Controls.Add(swatch);
                row.Controls.Add(txtHex);
                row.Controls.Add(name);
                row.Controls.Add(txtName);
                row.Controls.Add(btn);

                panelScroll.Controls.Add(row);

                // Registering the row's controls here lets the handlers index them directly
                // instead of searching the control tree.
                _swatches[i] = swatch;
                _txtColor[i] = txtHex;
                _txtName[i]  = txtName;
                _btnEdit[i]  = btn;

                y += rowH + 2;
            }
        }

        /// <summary>
        /// GDI+ takes alpha first while the XNA constructor in ToXna takes it last; the two helpers
        /// carry all four channels across in each direction.
        /// </summary>
        private static Color ToGdi(Microsoft.Xna.Framework.Graphics.Color xc)
        {
            return Color.FromArgb(xc.A, xc.R, xc.G, xc.B);
        }

        private static Microsoft.Xna.Framework.Graphics.Color ToXna(Color gc)
        {
            return new Microsoft.Xna.Framework.Graphics.Color(gc.R, gc.G, gc.B, gc.A);
        }

        /// <summary>
        /// Opaque colours are written as #RRGGBB and all others as #AARRGGBB, so A=128, R=255, G=0,
        /// B=0 gives #80FF0000. The hex branch of TryParseAnyColor reads both forms back.
        /// </summary>
        private static string FormatHexARGB(Color c)
        {
            if (c.A == 255)
            {
                return "#" + c.R.ToString("X2", CultureInfo.InvariantCulture) + c.G.ToString("X2", CultureInfo.InvariantCulture) + c.B.ToString("X2", CultureInfo.InvariantCulture);
            }

            return "#" + c.A.ToString("X2", CultureInfo.InvariantCulture) + c.R.ToString("X2", CultureInfo.InvariantCulture) + c.G.ToString("X2", CultureInfo.InvariantCulture) + c.B.ToString("X2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the name boxes are reset; swatches and colour text keep their current values.
        /// </summary>
        private void btnResetDefaults_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < PALETTE_LEN; i++)
            {
                _txtName[i].Text = LocalisationManager.GetString(OsuString.GaldaRexPainter_Color) + (i + 1).ToString(CultureInfo.InvariantCulture);
            }
        }

        private void swatch_Click(object sender, EventArgs e)
        {
            PictureBox pb = sender as PictureBox;
            if (pb == null)
            {
                return;
            }

            // BuildRows set this Tag to the row index, so the cast holds for every swatch it
            // created.
            int i = (int)pb.Tag;
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.FullOpen = true; // opens the custom colour area
                dlg.Color = pb.BackColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Both the swatch and the text are updated, because btnOK_Click parses the
                    // text and only falls back to the swatch when the text is blank.
                    pb.BackColor = dlg.Color;
                    _txtColor[i].Text = FormatHexARGB(dlg.Color);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as swatch_Click but through ColorInputForm, which is seeded with
        /// the swatch colour and read back through SelectedColor when it closes with OK.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            Button b = sender as Button;
            if (b == null)
            {
                return;
            }

            int i = (int)b.Tag;
            using (var dlg = new ColorInputForm(this._swatches[i].BackColor))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Color picked = dlg.SelectedColor;
                    this._swatches[i].BackColor = picked;
                    this._txtColor[i].Text = FormatHexARGB(picked);
                }
            }
        }

        /// <summary>
        /// Runs as btnOK's Click handler, also reached through Enter because btnOK is the
        /// AcceptButton. Results are built in fresh arrays and published only after the whole loop
        /// succeeds, so a failing row leaves ResultColors and ResultNames as they were.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Microsoft.Xna.Framework.Graphics.Color[] colors = new Microsoft.Xna.Framework.Graphics.Color[PALETTE_LEN];
            string[] names = new string[PALETTE_LEN];
            int i;

            for (i = 0; i < PALETTE_LEN; i++)
            {
                Color gc;
                // The swatch colour is the fallback, so a cleared field keeps whatever colour that
                // row's swatch shows.
                if (!TryParseAnyColor(_txtColor[i].Text.Trim(), _swatches[i].BackColor, out gc))
                {
                    MessageBox.Show(
                        this,
                        string.Format(LocalisationManager.GetString(OsuString.GaldaRexPainter_InvalidColor), (i + 1).ToString(CultureInfo.InvariantCulture)),
                        LocalisationManager.GetString(OsuString.GaldaRexPainter_InvalidColorCaption),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    // Resetting DialogResult stops the OK button's own DialogResult from closing
                    // the form, leaving the user on the rejected field.
                    DialogResult = DialogResult.None;
                    _txtColor[i].Focus();
                    _txtColor[i].SelectAll();
                    return;
                }

                // Names are trimmed and a blank one is replaced by the default, so every returned
                // name is non-empty.
                string nm = _txtName[i].Text.Trim();
                if (nm.Length == 0)
                {
                    nm = LocalisationManager.GetString(OsuString.GaldaRexPainter_Color) + (i + 1).ToString(CultureInfo.InvariantCulture);
                }

                colors[i] = ToXna(gc);
                names[i] = nm;
            }

            ResultColors = colors;
            ResultNames = names;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Tries three notations in a fixed order: hex, then a plain decimal 32-bit ARGB number,
        /// then 3 or 4 decimal components. It returns true with fallback for blank input, true with
        /// the colour from the first notation that fits, and false otherwise, with result still
        /// holding fallback.
        /// </summary>
        private static bool TryParseAnyColor(string s, Color fallback, out Color result)
        {
            result = fallback;
            if (s == null || s.Trim().Length == 0)
            {
                return true; // no change
            }

            s = s.Trim();

            // Try explicit formats first (so they are not affected by locale)
            // 1) HEX: #AARRGGBB / #RRGGBB / AARRGGBB / RRGGBB, with optional 0x and support for 3/4-hex
            string t = s;
            if (t.StartsWith("#"))
            {
                t = t.Substring(1);
            }
            else if (t.StartsWith("0x", true, CultureInfo.InvariantCulture))
            {
                t = t.Substring(2);
            }

            // Because hex is tried first, a string of only digits whose length is 3, 4, 6 or 8 is
            // read as hex rather than decimal: "255" expands to 225555, giving R=0x22, G=0x55,
            // B=0x55.
            if (IsHexString(t))
            {
                if (t.Length == 3 || t.Length == 4 || t.Length == 6 || t.Length == 8)
                {
                    // expand 3/4-hex
                    if (t.Length == 3 || t.Length == 4)
                    {
                        // Shorthand doubles each digit, so F0C becomes FF00CC and 8F0C becomes
                        // 88FF00CC. Three digits therefore mean RGB and four mean ARGB.
                        char[] chs = t.ToCharArray();
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(chs.Length * 2);
                        for (int k = 0; k < chs.Length; k++)
                        {
                            sb.Append(chs[k]);
                            sb.Append(chs[k]);
                        }
                        t = sb.ToString();
                    }

                    byte A;
                    byte R;
                    byte G;
                    byte B;

                    if (t.Length == 6)
                    {
                        if (!HexToByte(t, 0, out R) || !HexToByte(t, 2, out G) || !HexToByte(t, 4, out B))
                        {
                            return false;
                        }

                        // Six digits carry no alpha, so the colour is fully opaque.
                        A = 255;
                    }
                    else
                    {
                        if (!HexToByte(t, 0, out A) || !HexToByte(t, 2, out R) || !HexToByte(t, 4, out G) || !HexToByte(t, 6, out B))
                        {
                            return false;
                        }
                    }

                    result = Color.FromArgb(A, R, G, B);
                    return true;
                }
            }

            // 2) DEC: 0xAARRGGBB as 32-bit unsigned (locale-independent)
            bool allDigits = true;
            // Only plain ASCII digits reach uint.TryParse, which keeps signs, spaces and
            // separators out of this branch.
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch < '0' || ch > '9')
                {
                    allDigits = false;
                    break;
                }
            }

            uint u;
            // Digit strings that skipped the hex branch land here: "12345" is 0x00003039, a colour
            // with zero alpha. Values above 4294967295 fail uint.TryParse and, being a single
            // part, also fail the component branch below.
            if (allDigits && s.Length > 0 && uint.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out u))
            {
                // The number is split as packed ARGB, high byte first: 4294901760 is 0xFFFF0000,
                // giving A=255, R=255, G=0, B=0.
                byte A = (byte)((u >> 24) & 255);
                byte R = (byte)((u >> 16) & 255);
                byte G = (byte)((u >>  8) & 255);
                byte B = (byte)( u        & 255);
                result = Color.FromArgb(A, R, G, B);
                return true;
            }

            // 3) Decimal "r,g,b" or "a,r,g,b", separated by space or comma
            string[] parts = s.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 3 || parts.Length == 4)
            {
                int r;
                int g;
                int b;
                if (int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out r)
                    && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out g)
                    && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
                {
                    int a;
                    int R;
                    int G;
                    int B;
                    int last;
                    // With four parts the first is alpha, so "128,255,0,0" gives A=128, R=255,
                    // G=0, B=0; with three parts alpha is 255.
                    if (parts.Length == 4)
                    {
                        if (!int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out last))
                        {
                            return false;
                        }

                        a = r;
                        R = g;
                        G = b;
                        B = last;
                    }
                    else
                    {
                        a = 255;
                        R = r;
                        G = g;
                        B = b;
                    }
    
                    // Clamp for safety
                    if (R < 0)
                    {
                        R = 0;
                    }
                    else if (R > 255)
                    {
                        R = 255;
                    }
    
                    if (G < 0)
                    {
                        G = 0;
                    }
                    else if (G > 255)
                    {
                        G = 255;
                    }
    
                    if (B < 0)
                    {
                        B = 0;
                    }
                    else if (B > 255)
                    {
                        B = 255;
                    }
    
                    if (a < 0)
                    {
                        a = 0;
                    }
                    else if (a > 255)
                    {
                        a = 255;
                    }
    
                    // Out-of-range components are clamped rather than rejected, so "300,-5,10"
                    // gives R=255, G=0, B=10, and every channel passed to Color.FromArgb is within
                    // 0 to 255.
                    result = Color.FromArgb(a, R, G, B);
                    return true;
                }
            }

            // Reached when no notation matched, for example a word such as "red" or only one or
            // two components.
            return false;
        }

        /// <summary>
        /// Accepts only ASCII 0-9, a-f and A-F and rejects the empty string, so a bare "#" or "0x"
        /// is not treated as hex.
        /// </summary>
        private static bool IsHexString(string s)
        {
            if (s == null || s.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                bool ok = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
                if (!ok)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the two hex digits at start; the bounds check keeps Substring from throwing when
        /// fewer than two characters remain.
        /// </summary>
        private static bool HexToByte(string s, int start, out byte value)
        {
            value = 0;
            if (s == null)
            {
                return false;
            }

            if (start < 0 || start + 2 > s.Length)
            {
                return false;
            }

            string sub = s.Substring(start, 2);
            return byte.TryParse(sub, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Shows the dialog modally over owner and returns true with the new arrays only when it
        /// closes with OK; otherwise both outputs are null. The using block disposes the form after
        /// its results have been read.
        /// </summary>
        internal static bool EditPalette(IWin32Window owner, Microsoft.Xna.Framework.Graphics.Color[] inColors, string[] inNames, out Microsoft.Xna.Framework.Graphics.Color[] outColors, out string[] outNames)
        {
            outColors = null;
            outNames = null;
            using (PaletteEditorForm f = new PaletteEditorForm(inColors, inNames))
            {
                if (f.ShowDialog(owner) == DialogResult.OK)
                {
                    outColors = f.ResultColors;
                    outNames = f.ResultNames;
                    return true;
                }
            }
            return false;
        }
    }
}
