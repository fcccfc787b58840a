/*
 * Estimates performance points for a score in four game modes by turning the user's inputs into
 * hit-judgement counts and passing them, together with a cached native difficulty-attributes
 * handle, to RosuStarRatingCalculator. The constructor builds the controls, arranges for the
 * handle to be freed on Disposed, applies dark or light colours, and then shows the panel for the
 * starting mode. Each Calculate handler follows the same path. It builds a Mods bitmask from its
 * checkboxes, calls EnsureAttrs so the handle matches the current beatmap, mode and mods, and then
 * parses and validates the text boxes. It then derives judgement counts from accuracy and misses
 * and writes the formatted result into the panel's result label.
 */
using System;
using System.Windows.Forms;
using osu_common;
using System.Drawing;
using osu.GameplayElements.Beatmaps;
using osu.Configuration;
using osu.Constants;
using osu.GameplayElements.Beatmaps.Calculation;

namespace osu.GameModes.Select
{
    /// <summary>
    /// A calculator for calculating performance points (pp) of scores in osu!, osu!taiko, osu!catch, and osu!mania.
    /// </summary>
    public class PPCalculatorForm : osu_common.Helpers.pForm
    {
        /// <summary>
        /// Mode-switch buttons, wired in InitializeComponent; each click calls the matching
        /// Show*Calculator with every mod off and star rating, OD and AR reset to zero.
        /// </summary>
        private Button buttonOsu, buttonTaiko, buttonCtB, buttonMania;

        /// <summary>
        /// Its text is replaced by each Show*Calculator with the active mode's name.
        /// </summary>
        private Label labelMode; // Label to display current game mode

        // Panels for each game mode
        private Panel panelCtB;
        /// <summary>
        /// All four panels share the same location and size, so they overlap; each Show*Calculator
        /// hides the other three so that only its own panel is visible.
        /// </summary>
        private Panel panelTaiko;
        private Panel panelMania;
        private Panel panelOsu;

        // CtB controls
        private Label labelCtBStarRating;
        private TextBox textBoxCtBStarRating;
        private Label labelCtBApprRate;
        private TextBox textBoxCtBApprRate;
        private Label labelCtBMaxCombo;
        private TextBox textBoxCtBMaxCombo;
        private Label labelCtBAccuracy;
        private TextBox textBoxCtBAccuracy;
        private Label labelCtBMisses;
        private TextBox textBoxCtBMisses;
        private CheckBox checkBoxCtBHD;
        private CheckBox checkBoxCtBFL;
        private Button buttonCtBCalculate;
        private Button buttonCtBClear;
        private Label labelCtBResult;
        private Label labelCtBAchievedCombo;
        private TextBox textBoxCtBAchievedCombo;

        // Taiko controls
        private Label labelTaikoStarRating;
        private TextBox textBoxTaikoStarRating;
        private Label labelTaiko100Count;
        private TextBox textBoxTaiko100Count;
        private Label labelTaikoOD;
        private TextBox textBoxTaikoOD;
        private Label labelTaikoMaxCombo;
        private TextBox textBoxTaikoMaxCombo;
        private Label labelTaikoAccuracy;
        private TextBox textBoxTaikoAccuracy;
        private Label labelTaikoMisses;
        private TextBox textBoxTaikoMisses;
        private CheckBox checkBoxTaikoSpecify100Count;
        private CheckBox checkBoxTaikoHD;
        private CheckBox checkBoxTaikoFL;
        private CheckBox checkBoxTaikoHR;
        private CheckBox checkBoxTaikoEZ;
        private CheckBox checkBoxTaikoDT;
        private CheckBox checkBoxTaikoHT;
        private CheckBox checkBoxTaikoNF;
        private Button buttonTaikoCalculate;
        private Button buttonTaikoClear;
        private Label labelTaikoResult;
        private Label labelTaikoAchievedCombo;
        private TextBox textBoxTaikoAchievedCombo;

        // Mania controls
        private Label labelManiaStarRating;
        private TextBox textBoxManiaStarRating;
        private Label labelManiaMaxCombo;
        private TextBox textBoxManiaMaxCombo;
        private Label labelManiaAccuracy;
        private TextBox textBoxManiaAccuracy;
        private CheckBox checkBoxManiaPerfect;
        private CheckBox checkBoxManiaNF;
        private CheckBox checkBoxManiaEZ;
        private Button buttonManiaCalculate;
        private Button buttonManiaClear;
        private Label labelManiaResult;
        private Label labelManiaMisses;
        private TextBox textBoxManiaMisses;
        private Label labelManiaAchievedCombo;
        private TextBox textBoxManiaAchievedCombo;

        // std controls
        private Label labelOsuStarRating;
        private TextBox textBoxOsuStarRating;
        private Label labelOsuAR;
        private TextBox textBoxOsuAR;
        private Label labelOsuOD;
        private TextBox textBoxOsuOD;
        private Label labelOsuMaxCombo;
        private TextBox textBoxOsuMaxCombo;
        private Label labelOsuAccuracy;
        private TextBox textBoxOsuAccuracy;
        private Label labelOsuMisses;
        private TextBox textBoxOsuMisses;
        private CheckBox checkBoxOsuHD;
        private CheckBox checkBoxOsuHR;
        private CheckBox checkBoxOsuDT;
        private CheckBox checkBoxOsuHT;
        private CheckBox checkBoxOsuEZ;
        private CheckBox checkBoxOsuFL;
        private CheckBox checkBoxOsuNF;
        private Button buttonOsuCalculate;
        private Button buttonOsuClear;
        private Label labelOsuResult;
        private Label labelOsuAchievedCombo;
        private TextBox textBoxOsuAchievedCombo;

        /// <summary>
        /// Cache key for _attrs: the handle is reused only while beatmap checksum, mods and mode
        /// all match the values stored here.
        /// </summary>
        private string _attrsChecksum;
        private Mods _attrsMods;
        private PlayModes _attrsMode;

        /// <summary>
        /// Makes _attrs describe the current beatmap for the given mode and mods, returning false
        /// when no beatmap is selected or the native build yields a zero handle. Every Calculate
        /// handler calls this before CalcPPFromAttrs, because that call reads _attrs directly.
        /// </summary>
        private bool EnsureAttrs(PlayModes mode, Mods mods)
        {
            var beatmap = BeatmapManager.Current;
            if (beatmap == null) return false;

            string checksum = beatmap.BeatmapChecksum;
            // Cache hit: same beatmap, mods and mode with a live handle, so no native rebuild is
            // needed.
            if (_attrs != IntPtr.Zero && _attrsChecksum == checksum && _attrsMods == mods && _attrsMode == mode)
                return true;

            // The old handle is released before a new one is built, and _attrs is zeroed at once
            // so it never holds a freed handle if the build below throws.
            RosuStarRatingCalculator.FreeDifficultyAttrs(_attrs);
            _attrs = IntPtr.Zero;

            // The key fields are stored even when the build returns a zero handle; the next call
            // still rebuilds, because the cache check also requires _attrs to be non-zero.
            _attrs = RosuStarRatingCalculator.BuildDifficultyAttrs(beatmap, mode, (uint)mods, false);
            _attrsChecksum = checksum;
            _attrsMods = mods;
            _attrsMode = mode;

            return _attrs != IntPtr.Zero;
        }

        /// <summary>
        /// Native handle owned by this form: it is freed when EnsureAttrs rebuilds and again in the
        /// Disposed handler registered by the constructor.
        /// </summary>
        private nint _attrs = IntPtr.Zero;


        private const bool LazerRules = false;

        /// <summary>
        /// Beatmap max combo captured at construction and kept non-negative; the mode-switch
        /// buttons and ShowOsuCalculator use it to prefill the combo boxes.
        /// </summary>
        private int _beatmapMaxCombo;

        /// <summary>
        /// The form's constructor
        /// </summary>
        /// <param name="currentMode">Current game mode</param>
        /// <param name="hd">Whether the beatmap should be played with HD</param>
        /// <param name="fl">Whether the beatmap should be played with FL</param>
        /// <param name="hr">Whether the beatmap should be played with HR</param>
        /// <param name="ez">Whether the beatmap should be played with EZ</param>
        /// <param name="dt">Whether the beatmap should be played with DT</param>
        /// <param name="ht">Whether the beatmap should be played with HT</param>
        /// <param name="nf">Whether the beatmap should be played with NF</param>
        /// <param name="maxCombo">The Max Combo of the beatmap</param>
        /// <param name="od">The Overall Difficulty of the beatmap</param>
        /// <param name="starRating">Star Rating of the beatmap</param>
        /// <param name="ar">The Approach Rate of the beatmap</param>
        public PPCalculatorForm(PlayModes currentMode, bool hd, bool fl, bool hr, bool ez, bool dt, bool ht, bool nf,
    int maxCombo, double starRating, double od, double ar)
        {
            // A negative max combo from the caller becomes 0, so the prefilled combo boxes never
            // show a negative number.
            _beatmapMaxCombo = Math.Max(0, maxCombo);
            // Must run before CustomizeFormAppearance and any Show*Calculator call, because those
            // methods set properties on controls created here.
            InitializeComponent();
            // Releases the native attributes handle when the form is disposed, whichever mode was
            // last calculated.
            Disposed += (s, e) =>
            {
                RosuStarRatingCalculator.FreeDifficultyAttrs(_attrs);
                _attrs = IntPtr.Zero;
            };
            CustomizeFormAppearance();

            // Picks the starting panel; for any mode outside these four cases, all panels stay
            // hidden until a mode button is pressed.
            switch (currentMode)
            {
                case PlayModes.CatchTheBeat:
                    ShowCtBCalculator(hd, fl, maxCombo, starRating, od, ar);
                    break;
                case PlayModes.Taiko:
                    ShowTaikoCalculator(hd, fl, hr, ez, dt, ht, nf, maxCombo, starRating, od, ar);
                    break;
                case PlayModes.OsuMania:
                    ShowManiaCalculator(ez, nf, maxCombo, starRating);
                    break;
                case PlayModes.Osu:
                    ShowOsuCalculator(hd, hr, dt, ht, ez, fl, nf, maxCombo, starRating, od, ar);
                    break;
            }
        }

        /// <summary>
        /// Colours the form and its controls from ConfigManager.sFormDarkMode; it runs only once,
        /// in the constructor, so a later change to the setting does not recolour an open form.
        /// </summary>
        private void CustomizeFormAppearance()
        {
            BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : SystemColors.ControlLightLight;

            buttonOsu.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White;
            buttonTaiko.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White;
            buttonCtB.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White;
            buttonMania.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackgroundItem : Color.White;

            buttonOsu.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonTaiko.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonCtB.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonMania.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;

            labelMode.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;

            buttonCtBClear.BackColor = ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White;
            buttonCtBClear.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonTaikoClear.BackColor = ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White;
            buttonTaikoClear.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonManiaClear.BackColor = ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White;
            buttonManiaClear.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonOsuClear.BackColor = ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White;
            buttonOsuClear.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;

            buttonCtBCalculate.BackColor = ConfigManager.sFormDarkMode ? Color.DarkBlue : Color.White;
            buttonCtBCalculate.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonTaikoCalculate.BackColor = ConfigManager.sFormDarkMode ? Color.DarkBlue : Color.White;
            buttonTaikoCalculate.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonManiaCalculate.BackColor = ConfigManager.sFormDarkMode ? Color.DarkBlue : Color.White;
            buttonManiaCalculate.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonOsuCalculate.BackColor = ConfigManager.sFormDarkMode ? Color.DarkBlue : Color.White;
            buttonOsuCalculate.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;

            // Recolours direct children of each panel by type. Result labels are Labels too, so
            // the blue ForeColor set in InitializeComponent is replaced here by white or black.
            // Buttons inside the panels match none of these branches and keep the colours assigned
            // above.
            foreach (Control control in panelCtB.Controls)
            {
                if (control is Label label)
                {
                    label.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    label.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is TextBox textBox)
                {
                    textBox.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    textBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is CheckBox checkBox)
                {
                    checkBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
            }
            foreach (Control control in panelTaiko.Controls)
            {
                if (control is Label label)
                {
                    label.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    label.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is TextBox textBox)
                {
                    textBox.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    textBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is CheckBox checkBox)
                {
                    checkBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
            }
            foreach (Control control in panelMania.Controls)
            {
                if (control is Label label)
                {
                    label.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    label.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is TextBox textBox)
                {
                    textBox.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    textBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is CheckBox checkBox)
                {
                    checkBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
            }
            foreach (Control control in panelOsu.Controls)
            {
                if (control is Label label)
                {
                    label.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    label.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is TextBox textBox)
                {
                    textBox.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : Color.White;
                    textBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
                else if (control is CheckBox checkBox)
                {
                    checkBox.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
                }
            }
        }

        /// <summary>
        /// Parses a number typed with either a dot or a comma as decimal separator, and ignores a
        /// trailing percent sign, spaces and apostrophes. Example: "1.234,5" gives 1234.5; "95,5 %"
        /// gives 95.5; "1,234" gives 1.234, because a lone separator is always read as the decimal
        /// point.
        /// </summary>
        private static bool TryParseDoubleFlexible(string input, out double value)
        {
            value = 0;
            // Null or empty input fails, with value left at 0.
            if (string.IsNullOrEmpty(input))
                return false;

            // Remove common suffixes/spaces and NBSPs
            input = input.Trim();
            // Only a single trailing percent sign is stripped; a percent sign anywhere else makes
            // the final parse fail.
            if (input.EndsWith("%", StringComparison.Ordinal))
                input = input.Substring(0, input.Length - 1).Trim();

            // Removes grouping characters that the invariant-culture parse below would reject:
            // ordinary, no-break and narrow no-break spaces, plus straight and curly apostrophes.
            input = input
                .Replace(" ", "")
                .Replace("\u00A0", "") // NBSP
                .Replace("\u202F", "") // Narrow NBSP
                .Replace("'", "")      // thousands sep sometimes
                .Replace("’", "");

            // Pick the last separator position regardless of character
            int lastComma = input.LastIndexOf(',');
            int lastDot = input.LastIndexOf('.');
            // Whichever of ',' or '.' occurs last is treated as the decimal separator; -1 means
            // the input has neither.
            int lastSep = Math.Max(lastComma, lastDot);

            if (lastSep >= 0)
            {
                char decimalSep = input[lastSep];

                var sb = new System.Text.StringBuilder(input.Length);
                for (int i = 0; i < input.Length; i++)
                {
                    var ch = input[i];
                    // Every other comma or dot is dropped as a thousands separator, so
                    // "1,234,567.8" becomes "1234567.8".
                    if ((ch == ',' || ch == '.') && i != lastSep)
                        continue; // drop all earlier separators (treated as thousands)
                    sb.Append(ch);
                }

                input = sb.ToString();
                // Normalises a comma decimal to a dot so the invariant-culture parse accepts it.
                if (decimalSep == ',')
                    input = input.Replace(',', '.');
            }

            // NumberStyles.Float allows a leading sign and an exponent but not group separators,
            // which is why they were stripped above.
            return double.TryParse(
                input,
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture,
                out value);
        }

        /// <summary>
        /// Throwing wrapper used by the CtB and Taiko handlers. The CtB handler catches
        /// FormatException and shows a generic message, while the Taiko handler shows this message
        /// text.
        /// </summary>
        private static double ParseDoubleFlexible(string input, string fieldName)
        {
            if (!TryParseDoubleFlexible(input, out var v))
                throw new FormatException($"{fieldName} must be a valid number (use . or , for decimals).");
            return v;
        }

        /// <summary>
        /// Formats with two decimals in the current culture, so a comma-decimal locale shows
        /// "100,00"; TryParseDoubleFlexible accepts that form when the box is read back.
        /// </summary>
        private static string F2(double v) => v.ToString("F2", System.Globalization.CultureInfo.CurrentCulture);


        /// <summary>
        /// Passes 0 for maxCombo, but ShowOsuCalculator fills the combo boxes from _beatmapMaxCombo
        /// rather than from that argument.
        /// </summary>
        private void buttonOsu_Click(object sender, EventArgs e)
        {
            ShowOsuCalculator(false, false, false, false, false, false, false, 0, 0, 0, 0);
        }

        private void buttonTaiko_Click(object sender, EventArgs e)
        {
            // Resets the panel to no mods and zero star rating, OD and AR, but keeps the beatmap's
            // max combo.
            ShowTaikoCalculator(false, false, false, false, false, false, false, _beatmapMaxCombo, 0, 0, 0);
        }

        private void buttonCtB_Click(object sender, EventArgs e)
        {
            ShowCtBCalculator(false, false, _beatmapMaxCombo, 0, 0, 0);
        }

        private void buttonMania_Click(object sender, EventArgs e)
        {
            ShowManiaCalculator(false, false, _beatmapMaxCombo, 0);
        }

        /// <summary>
        /// Switches to the CtB panel and prefills it: achieved combo equal to max combo, accuracy
        /// 100.00 and no misses, so an immediate Calculate prices a full-combo SS.
        /// </summary>
        private void ShowCtBCalculator(bool hd, bool fl, int maxCombo, double starRating, double od, double ar)
        {
            labelMode.Text = "Catch the Beat"; // Update label
            panelTaiko.Visible = false;
            panelMania.Visible = false;
            panelOsu.Visible = false;
            panelCtB.Visible = true;

            // Set default values and control states based on the current parameters
            textBoxCtBStarRating.Text = starRating.ToString("F2");
            textBoxCtBApprRate.Text = ar.ToString("F2");
            textBoxCtBMaxCombo.Text = maxCombo.ToString();
            textBoxCtBAchievedCombo.Text = maxCombo.ToString();
            textBoxCtBAccuracy.Text = F2(100.0);
            textBoxCtBMisses.Text = "0";
            checkBoxCtBHD.Checked = hd;
            checkBoxCtBFL.Checked = fl;

            labelCtBResult.Text = string.Empty; // Clear results
        }

        /// <summary>
        /// Switches to the Taiko panel with the same prefill pattern; the 100 count box starts at 0
        /// but is read only while "Specify 100s" is checked.
        /// </summary>
        private void ShowTaikoCalculator(bool hd, bool fl, bool hr, bool ez, bool dt, bool ht, bool nf, int maxCombo, double starRating, double od, double ar)
        {
            labelMode.Text = "Taiko"; // Update label
            panelCtB.Visible = false;
            panelMania.Visible = false;
            panelOsu.Visible = false;
            panelTaiko.Visible = true;

            textBoxTaikoStarRating.Text = starRating.ToString("F2");
            textBoxTaiko100Count.Text = "0";
            textBoxTaikoOD.Text = od.ToString("F2");
            textBoxTaikoMaxCombo.Text = maxCombo.ToString();
            textBoxTaikoAchievedCombo.Text = maxCombo.ToString();
            textBoxTaikoAccuracy.Text = F2(100.0);
            textBoxTaikoMisses.Text = "0";
            checkBoxTaikoHD.Checked = hd;
            checkBoxTaikoFL.Checked = fl;
            checkBoxTaikoHR.Checked = hr;
            checkBoxTaikoEZ.Checked = ez;
            checkBoxTaikoDT.Checked = dt;
            checkBoxTaikoHT.Checked = ht;
            checkBoxTaikoNF.Checked = nf;

            labelTaikoResult.Text = string.Empty;
        }

        /// <summary>
        /// Switches to the Mania panel. Misses start at 0, and Perfect SS is always unchecked,
        /// whatever the caller's mods.
        /// </summary>
        private void ShowManiaCalculator(bool ez, bool nf, int maxCombo, double starRating)
        {
            labelMode.Text = "Mania"; // Update label
            panelCtB.Visible = false;
            panelTaiko.Visible = false;
            panelOsu.Visible = false;
            panelMania.Visible = true;

            textBoxManiaStarRating.Text = starRating.ToString("F2");
            textBoxManiaMaxCombo.Text = maxCombo.ToString();
            textBoxManiaAccuracy.Text = F2(100.0);
            textBoxManiaAchievedCombo.Text = maxCombo.ToString();
            checkBoxManiaNF.Checked = nf;
            checkBoxManiaEZ.Checked = ez;
            textBoxManiaMisses.Text = "0";
            checkBoxManiaPerfect.Checked = false; // Default not set

            labelManiaResult.Text = string.Empty;
        }

        /// <summary>
        /// Switches to the osu! panel; the combo boxes take _beatmapMaxCombo instead of the
        /// maxCombo argument.
        /// </summary>
        private void ShowOsuCalculator(bool hd, bool hr, bool dt, bool ht, bool ez, bool fl, bool nf, int maxCombo, double starRating, double od, double ar)
        {
            labelMode.Text = "osu!";
            panelTaiko.Visible = false;
            panelCtB.Visible = false;
            panelMania.Visible = false;
            panelOsu.Visible = true;

            textBoxOsuStarRating.Text = starRating.ToString("F2");
            textBoxOsuAR.Text = ar.ToString("F2");
            textBoxOsuOD.Text = od.ToString("F2");
            textBoxOsuAccuracy.Text = F2(100.0);
            textBoxOsuMisses.Text = "0";
            checkBoxOsuHD.Checked = hd;
            checkBoxOsuHR.Checked = hr;
            checkBoxOsuDT.Checked = dt;
            checkBoxOsuHT.Checked = ht;
            checkBoxOsuEZ.Checked = ez;
            checkBoxOsuFL.Checked = fl;
            checkBoxOsuNF.Checked = nf;
            textBoxOsuMaxCombo.Text = _beatmapMaxCombo.ToString();
            textBoxOsuAchievedCombo.Text = _beatmapMaxCombo.ToString();

            labelOsuResult.Text = string.Empty;
        }

        /// <summary>
        /// Calculates CtB pp. Max combo is used as the total object count, and misses, extra 50s,
        /// 100s and 300s are carved out of it in that order, so the counts always sum to the max
        /// combo.
        /// </summary>
        private void buttonCtBCalculate_Click(object sender, EventArgs e)
        {
            try
            {
                if (BeatmapManager.Current == null)
                {
                    MessageBox.Show("No beatmap selected.");
                    return;
                }

                // CtB uses only the HD and FL mods from this panel.
                Mods currentMods = Mods.None;
                if (checkBoxCtBHD.Checked) currentMods |= Mods.Hidden;
                if (checkBoxCtBFL.Checked) currentMods |= Mods.Flashlight;
                PlayModes playMode = PlayModes.CatchTheBeat;
                // Attributes are built before inputs are parsed, so the cache can be refreshed
                // even when parsing later fails.
                if (!EnsureAttrs(playMode, currentMods))
                {
                    MessageBox.Show("rosu-pp failed to build difficulty attributes.");
                    return;
                }

                
                // Parse inputs
                double accuracy = ParseDoubleFlexible(textBoxCtBAccuracy.Text, "Accuracy");
                // int.Parse throws FormatException on empty or non-integer text, handled by the
                // first catch, and OverflowException on out-of-range values, handled by the
                // second.
                int misses = int.Parse(textBoxCtBMisses.Text);
                int maxCombo = int.Parse(textBoxCtBMaxCombo.Text);
                int achievedCombo = int.Parse(textBoxCtBAchievedCombo.Text);

                // Validate ranges
                if (accuracy < 0.0 || accuracy > 100.0)
                    throw new ArgumentOutOfRangeException("Accuracy");
                if (misses < 0)
                    throw new ArgumentOutOfRangeException("Misses");
                if (maxCombo < 0)
                    throw new ArgumentOutOfRangeException("Max Combo");
                if (achievedCombo < 0)
                    throw new ArgumentOutOfRangeException("Achieved Combo");

                // A zero max combo short-circuits to 0.00pp without calling the native code.
                uint maxComboU = (uint)maxCombo;
                if (maxComboU == 0u)
                {
                    labelCtBResult.Text = "Calculated PP: 0.00pp";
                    return;
                }

                // The achieved combo is capped at max combo; the uint cast is safe because both
                // values were checked to be non-negative.
                uint clampedCombo = (uint)Math.Min(achievedCombo, (int)maxComboU);

                uint totalObjects = maxComboU;

                double accF = accuracy / 100.0;

                // Misses above the object count are capped, so the unsigned subtraction below
                // cannot wrap.
                uint missesCapped = (uint)Math.Min(misses, totalObjects);
                uint remainingAfterMisses = totalObjects - missesCapped;

                // Extra 50s that aren't misses
                uint extra50Count = 0;
                // Below 95% accuracy, up to 5% of the non-miss objects become 50s. Example: 1000
                // objects, no misses, 92% gives min(0.05, 0.03) × 1000 = 30 fifties.
                if (remainingAfterMisses > 0)
                {
                    if (accF < 0.95)
                        extra50Count = (uint)Math.Round(remainingAfterMisses * Math.Min(0.05, 0.95 - accF));

                    if (extra50Count > remainingAfterMisses)
                        extra50Count = remainingAfterMisses;
                }

                uint remainingAfter50 = remainingAfterMisses - extra50Count;

                // Solve accuracy: acc = (300*n300 + 100*n100 + 50*extra50Count) / (300*totalObjects)
                double target = 300.0 * remainingAfter50 + 50.0 * extra50Count - accF * 300.0 * totalObjects;

                // The remaining points deficit is covered with 100s, and each 100 costs 200 points
                // against a 300. Continuing the example: target = 300 × 970 + 50 × 30 − 0.92 × 300
                // × 1000 = 16500, and 16500 / 200 = 82.5, which Math.Round rounds to 82. That
                // leaves 888 300s.
                uint n100Count = 0;
                if (target > 0)
                    n100Count = (uint)Math.Round(target / (300.0 - 100.0));
                // When the target needs more 100s than objects remain, they are capped; the result
                // then stays above the typed accuracy.
                if (n100Count > remainingAfter50)
                    n100Count = remainingAfter50;

                uint n300Count = remainingAfter50 - n100Count;

                // Arguments after the handle are the mods bitmask, a flag passed as false, max
                // combo, achieved combo, 300s, 100s, 50s and misses; the last two slots carry the
                // 200 and 320 counts in the Mania handler and are zero here.
                double pp = RosuStarRatingCalculator.CalcPPFromAttrs(
                    _attrs,
                    (uint)currentMods,
                    false,
                    maxComboU,
                    clampedCombo,
                    n300Count,
                    n100Count,
                    extra50Count,
                    missesCapped,
                    0u,
                    0u
                );

                labelCtBResult.Text = $"Calculated PP: {pp:F2}pp";
            }
            catch (FormatException)
            {
                // Parse failures from any field end here with one generic message, replacing
                // ParseDoubleFlexible's field-specific text.
                MessageBox.Show("Please enter valid numerical values.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Range failures surface with the ArgumentOutOfRangeException message, which
                // includes the field name passed as its parameter.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }




        /// <summary>
        /// Calculates Taiko pp from max combo as the object count, split into misses, 100s and
        /// 300s; Taiko has no 50s, so that slot is zero.
        /// </summary>
        private void buttonTaikoCalculate_Click(object sender, EventArgs e)
        {
            try
            {
                if (BeatmapManager.Current == null)
                {
                    MessageBox.Show("No beatmap selected.");
                    return;
                }

                Mods currentMods = Mods.None;
                // Collects all seven Taiko mod checkboxes into the bitmask, and EnsureAttrs
                // rebuilds the attributes whenever this set changes.
                if (checkBoxTaikoHD.Checked) currentMods |= Mods.Hidden;
                if (checkBoxTaikoHR.Checked) currentMods |= Mods.HardRock;
                if (checkBoxTaikoEZ.Checked) currentMods |= Mods.Easy;
                if (checkBoxTaikoDT.Checked) currentMods |= Mods.DoubleTime;
                if (checkBoxTaikoHT.Checked) currentMods |= Mods.HalfTime;
                if (checkBoxTaikoNF.Checked) currentMods |= Mods.NoFail;
                if (checkBoxTaikoFL.Checked) currentMods |= Mods.Flashlight;
                PlayModes playMode = PlayModes.Taiko;
                if (!EnsureAttrs(playMode, currentMods))
                {
                    MessageBox.Show("rosu-pp failed to build difficulty attributes.");
                    return;
                }

               
                // Parse inputs
                double accuracy = ParseDoubleFlexible(textBoxTaikoAccuracy.Text, "Accuracy");
                // Any FormatException or OverflowException from these parses reaches the single
                // catch below and is shown as its raw message.
                int misses = int.Parse(textBoxTaikoMisses.Text);
                int maxCombo = int.Parse(textBoxTaikoMaxCombo.Text);
                int achievedCombo = int.Parse(textBoxTaikoAchievedCombo.Text);

                // Validation
                if (maxCombo < 0)
                    throw new ArgumentOutOfRangeException("Max Combo");
                if (achievedCombo < 0)
                    throw new ArgumentOutOfRangeException("Achieved Combo");
                if (accuracy < 0.0 || accuracy > 100.0)
                    throw new ArgumentOutOfRangeException("Accuracy");
                if (misses < 0)
                    throw new ArgumentOutOfRangeException("Misses");

                // As in the other modes, a zero max combo yields 0.00pp without a native call.
                uint maxComboU = (uint)maxCombo;
                if (maxComboU == 0u)
                {
                    labelTaikoResult.Text = "Calculated PP: 0.00pp";
                    return;
                }

                uint total = maxComboU;

                // Capped at max combo; both operands are non-negative after the checks above, so
                // the uint cast holds.
                uint clampedCombo = (uint)Math.Min(achievedCombo, maxCombo);

                // Taiko: split total hit objects (maxCombo) into hits vs misses.
                uint clampedMisses = (uint)Math.Min(misses, total);
                // Misses are capped at the total, so hitObjects is never negative.
                uint hitObjects = total - clampedMisses;   // non-miss hits

                // Estimate 100s from accuracy:
                //   acc = (2*n300 + n100) / (2 * hitObjects)
                // => n100 ≈ 2*hitObjects*(1-acc), clamp to [0..hitObjects]
                double accF = accuracy / 100.0;
                // With "Specify 100s" checked, the typed count is used (negative becomes 0, capped
                // at hitObjects) and accuracy does not affect the split. Otherwise, 1000 hits at
                // 98% gives 2 × 1000 × 0.02 = 40 hundreds and 960 three-hundreds. At or below 50%,
                // every hit becomes a 100.
                uint n100 = checkBoxTaikoSpecify100Count.Checked
                    ? (uint)Math.Min(Math.Max(0, int.Parse(textBoxTaiko100Count.Text)), (int)hitObjects)
                    : (uint)Math.Round(Math.Max(0.0, Math.Min(hitObjects, 2.0 * hitObjects * (1.0 - accF))));
                uint n300 = hitObjects - n100;

                double pp = RosuStarRatingCalculator.CalcPPFromAttrs(
                    _attrs,
                    (uint)currentMods,
                    false,
                    maxComboU,
                    clampedCombo,
                    n300,
                    n100,
                    0u,
                    clampedMisses,
                    0u,
                    0u
                );

                labelTaikoResult.Text = $"Calculated PP: {pp:F2}pp";
            }
            catch (Exception ex)
            {
                // Every failure, including ParseDoubleFlexible's field-specific FormatException,
                // is shown as the bare exception message.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Calculates Mania pp, splitting max combo (treated as note count) into misses and a mix
        /// of 320, 300, 200, 100 and 50 judgements derived from accuracy, or all 320s when Perfect
        /// SS is checked.
        /// </summary>
        private void buttonManiaCalculate_Click(object sender, EventArgs e)
        {
            try
            {
                if (BeatmapManager.Current == null)
                {
                    MessageBox.Show("No beatmap selected.");
                    return;
                }

                // Parse inputs with validation
                if (!TryParseDoubleFlexible(textBoxManiaAccuracy.Text, out double accuracy) ||
      accuracy < 0.0 || accuracy > 100.0)
                {
                    MessageBox.Show("Accuracy must be between 0.00 and 100.00.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Read other inputs
                bool perfect = checkBoxManiaPerfect.Checked;
                Mods currentMods = Mods.None;
                // Mania uses only the NF and EZ mods from this panel.
                if (checkBoxManiaNF.Checked) currentMods |= Mods.NoFail;
                if (checkBoxManiaEZ.Checked) currentMods |= Mods.Easy;
                PlayModes playMode = PlayModes.OsuMania;
                if (!EnsureAttrs(playMode, currentMods))
                {
                    MessageBox.Show("rosu-pp failed to build difficulty attributes.");
                    return;
                }


                // Each integer field uses TryParse with its own message and early return, so this
                // handler's catch blocks see only errors from the native calls.
                if (!int.TryParse(textBoxManiaMaxCombo.Text, out int maxCombo) || maxCombo < 0)
                {
                    MessageBox.Show("Please enter a valid Max Combo (cannot be less than 0).", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                int achievedCombo;
                if (!int.TryParse(textBoxManiaAchievedCombo.Text, out achievedCombo) || achievedCombo < 0)
                {
                    MessageBox.Show("Please enter a valid Achieved Combo (cannot be less than 0).", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                uint maxComboU = (uint)maxCombo;
                if (maxComboU == 0u)
                {
                    labelManiaResult.Text = "Calculated PP: 0.00pp";
                    return;
                }

                uint maxHitObjects = maxComboU;

                // Capped at the note count; both values are known to be non-negative, so the uint
                // cast holds.
                uint clampedCombo = (uint)Math.Min(achievedCombo, (int)maxHitObjects);

                if (!int.TryParse(textBoxManiaMisses.Text, out int missesInt) || missesInt < 0)
                {
                    MessageBox.Show("Misses cannot be negative.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Misses above the note count are capped, keeping restAfterMiss non-negative.
                uint nMiss = Math.Min((uint)missesInt, maxHitObjects);

                uint restAfterMiss = maxHitObjects - nMiss;
                double accF = accuracy / 100.0;

                uint n320, n300, n200, n100, n50;
                double pp;

                // Perfect SS ignores the typed accuracy: every non-miss note becomes a 320.
                if (perfect)
                {
                    // Perfect SS: make all non-miss notes Geki (320)
                    n320 = restAfterMiss;
                    n300 = 0;
                    n200 = 0;
                    n100 = 0;
                    n50 = 0;
                }
                else
                {
                    // Convert non-perfect accuracy into a Mania judgement mix:
                    // first assign 50s, then 100s, then 200s, then 320s, rest are 300s.

                    // 50
                    double count50F = Math.Max(0.0, Math.Min(0.1, 0.9 - accF));
                    // Each stage takes a capped fraction of what is still unassigned. Example:
                    // 1000 notes at 95% gives 0 fifties, 0.02 × 1000 = 20 hundreds, 0.1 × 980 = 98
                    // two-hundreds, 0.5 × 882 = 441 three-hundred-twenties and 441 three-hundreds.
                    uint count50 = (uint)Math.Round(restAfterMiss * count50F);
                    // The fraction is at most 1, so this cap only guards the unsigned subtraction
                    // on the next line against wrapping.
                    if (count50 > restAfterMiss) count50 = restAfterMiss;
                    uint afterCount50 = restAfterMiss - count50;

                    // 100
                    double count100F = Math.Max(0.0, Math.Min(0.25, 0.97 - accF));
                    uint count100 = (uint)Math.Round(afterCount50 * count100F);
                    if (count100 > afterCount50) count100 = afterCount50;
                    uint afterCount100 = afterCount50 - count100;

                    // 200
                    double count200F = Math.Max(0.0, Math.Min(0.4, (1.0 - accF) * 2.0));
                    uint count200 = (uint)Math.Round(afterCount100 * count200F);
                    if (count200 > afterCount100) count200 = afterCount100;
                    uint afterCount200 = afterCount100 - count200;

                    // 320 (Geki)
                    double count320F = Math.Max(0.0, Math.Min(1.0, (accF - 0.9) / 0.1));
                    // The 320 share grows linearly from 0 at 90% accuracy to all remaining notes
                    // at 100%; at or below 90%, none are 320s.
                    uint count320 = (uint)Math.Round(afterCount200 * count320F);
                    if (count320 > afterCount200) count320 = afterCount200;

                    // Remaining are 300 (Great)
                    uint great = afterCount200 - count320;

                    n320 = count320;
                    n300 = great;
                    n200 = count200;
                    n100 = count100;
                    n50 = count50;
                }

                // The Mania judgements fill every count slot: 300s, 100s, 50s, misses, then 200s
                // and 320s in the two trailing slots.
                pp = RosuStarRatingCalculator.CalcPPFromAttrs(
                    _attrs,
                    (uint)currentMods,
                    false,
                    maxComboU,
                    clampedCombo,
                    n300,
                    n100,
                    n50,
                    nMiss,
                    n200,
                    n320
                );

                labelManiaResult.Text = $"Calculated PP: {pp:F2}pp";
            }
            catch (FormatException)
            {
                // Kept for any FormatException raised during the calculation; the text fields
                // above are all read with TryParse.
                MessageBox.Show("Please enter valid numerical values.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred during calculation: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Calculates osu! pp using the same scheme as CtB: max combo as the object count, then
        /// misses, then extra 50s below 95% accuracy, then 100s solved from the remaining points
        /// deficit, and the rest as 300s.
        /// </summary>
        private void buttonOsuCalculate_Click(object sender, EventArgs e)
        {
            try
            {
                if (BeatmapManager.Current == null)
                {
                    MessageBox.Show("No beatmap selected.");
                    return;
                }

                // Mods
                Mods currentMods = Mods.None;
                // Collects all seven osu! mod checkboxes into the bitmask, and EnsureAttrs
                // rebuilds the attributes whenever this set changes.
                if (checkBoxOsuHD.Checked) currentMods |= Mods.Hidden;
                if (checkBoxOsuHR.Checked) currentMods |= Mods.HardRock;
                if (checkBoxOsuDT.Checked) currentMods |= Mods.DoubleTime;
                if (checkBoxOsuHT.Checked) currentMods |= Mods.HalfTime;
                if (checkBoxOsuEZ.Checked) currentMods |= Mods.Easy;
                if (checkBoxOsuFL.Checked) currentMods |= Mods.Flashlight;
                if (checkBoxOsuNF.Checked) currentMods |= Mods.NoFail;
                PlayModes playMode = PlayModes.Osu;
                if (!EnsureAttrs(playMode, currentMods))
                {
                    MessageBox.Show("rosu-pp failed to build difficulty attributes.");
                    return;
                }


                // Accuracy
                if (!TryParseDoubleFlexible(textBoxOsuAccuracy.Text, out double accuracy) || accuracy < 0.0 || accuracy > 100.0)
                {
                    MessageBox.Show("Accuracy must be between 0.00 and 100.00.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Combos
                if (!int.TryParse(textBoxOsuMaxCombo.Text, out int maxCombo) || maxCombo < 0)
                {
                    MessageBox.Show("Please enter a valid Combo (cannot be less than 0).", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (!int.TryParse(textBoxOsuAchievedCombo.Text, out int achievedCombo) || achievedCombo < 0)
                {
                    MessageBox.Show("Please enter a valid Achieved Combo (cannot be less than 0).", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Misses
                if (!int.TryParse(textBoxOsuMisses.Text, out int misses) || misses < 0)
                {
                    MessageBox.Show("Misses cannot be negative.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                double accF = accuracy / 100.0;

                uint maxComboU = (uint)Math.Max(0, maxCombo);
                if (maxComboU == 0u)
                {
                    labelOsuResult.Text = "Calculated PP: 0.00pp";
                    return;
                }

                // Capped at max combo; both values were validated as non-negative above.
                uint clampedCombo = (uint)Math.Min(achievedCombo, (int)maxComboU);

                // Clamp misses to the max combo
                uint missesU = Math.Min((uint)misses, maxComboU);
                uint restAfterMisses = maxComboU - missesU;

                // Extra 50s that aren't misses
                uint n50 = 0;
                // Below 95% accuracy, up to 5% of the non-miss objects become 50s; at 95% or
                // higher, there are none.
                if (restAfterMisses > 0)
                {
                    if (accF < 0.95)
                        n50 = (uint)Math.Round(restAfterMisses * Math.Min(0.05, 0.95 - accF));

                    // Clamp to not exceed remaining non-miss hits
                    if (n50 > restAfterMisses) n50 = restAfterMisses;
                }

                uint rest = restAfterMisses - n50;

                // Solve accuracy: acc = (300*n300 + 100*n100 + 50*n50)/(300*total) ⇒ n100 = round((rest*300 + n50*50 − acc*300*total)/(300−100))
                double target = 300.0 * rest + 50.0 * n50 - accF * 300.0 * maxComboU;

                // Example: 500 objects, 5 misses, 97%: no 50s, rest = 495, target = 148500 −
                // 145500 = 3000, giving 3000 / 200 = 15 hundreds and 480 three-hundreds. Misses
                // still count in the 300 × 500 denominator.
                uint n100 = 0;
                if (target > 0) n100 = (uint)Math.Round(target / (300.0 - 100.0));
                // When the deficit needs more 100s than remain, they are capped and the result
                // stays above the typed accuracy.
                if (n100 > rest) n100 = rest;   // clamp
                uint n300 = rest - n100;

                // PP
                double pp = RosuStarRatingCalculator.CalcPPFromAttrs(
                    _attrs,
                    (uint)currentMods,
                    false,
                    maxComboU,
                    clampedCombo,
                    n300,
                    n100,
                    n50,
                    missesU,
                    0u,
                    0u
                );

                labelOsuResult.Text = $"Calculated PP: {pp:F2}pp";
            }
            catch (Exception ex)
            {
                // Shows a prefixed message for anything thrown by EnsureAttrs or the native pp
                // call.
                MessageBox.Show("An error occurred during calculation: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Empties the combo boxes rather than restoring the beatmap values, so Calculate then
        /// fails parsing until they are refilled. Accuracy and misses return to 100.00 and 0.
        /// </summary>
        private void buttonCtBClear_Click(object sender, EventArgs e)
        {
            textBoxCtBStarRating.Clear();
            textBoxCtBApprRate.Clear();
            textBoxCtBMaxCombo.Clear();
            textBoxCtBAchievedCombo.Clear();
            textBoxCtBAccuracy.Text = F2(100.0);
            textBoxCtBMisses.Text = "0";
            checkBoxCtBHD.Checked = false;
            checkBoxCtBFL.Checked = false;
            labelCtBResult.Text = string.Empty;
        }

        /// <summary>
        /// Also resets the 100 count to 0 and unchecks "Specify 100s", so the next calculation
        /// derives 100s from accuracy again.
        /// </summary>
        private void buttonTaikoClear_Click(object sender, EventArgs e)
        {
            textBoxTaikoStarRating.Clear();
            textBoxTaikoOD.Clear();
            textBoxTaikoMaxCombo.Clear();
            textBoxTaikoAchievedCombo.Clear();
            textBoxTaikoAccuracy.Text = F2(100.0);
            textBoxTaikoMisses.Text = "0";
            textBoxTaiko100Count.Text = "0";
            checkBoxTaikoHD.Checked = false;
            checkBoxTaikoFL.Checked = false;
            checkBoxTaikoHR.Checked = false;
            checkBoxTaikoEZ.Checked = false;
            checkBoxTaikoDT.Checked = false;
            checkBoxTaikoHT.Checked = false;
            checkBoxTaikoNF.Checked = false;
            checkBoxTaikoSpecify100Count.Checked = false;
            labelTaikoResult.Text = string.Empty;
        }

        /// <summary>
        /// Unchecks Perfect SS, so the next Mania calculation uses the accuracy-based judgement
        /// mix.
        /// </summary>
        private void buttonManiaClear_Click(object sender, EventArgs e)
        {
            textBoxManiaStarRating.Clear();
            textBoxManiaMaxCombo.Clear();
            textBoxManiaAchievedCombo.Clear();
            textBoxManiaAccuracy.Text = F2(100.0);
            textBoxManiaMisses.Text = "0";
            checkBoxManiaPerfect.Checked = false;
            checkBoxManiaNF.Checked = false;
            checkBoxManiaEZ.Checked = false;
            labelManiaResult.Text = string.Empty;
        }

        /// <summary>
        /// Resets the osu! panel in the same way as the CtB panel; the empty combo boxes make
        /// Calculate report an invalid combo until they are filled again.
        /// </summary>
        private void buttonOsuClear_Click(object sender, EventArgs e)
        {
            textBoxOsuStarRating.Clear();
            textBoxOsuAR.Clear();
            textBoxOsuOD.Clear();
            textBoxOsuMaxCombo.Clear();
            textBoxOsuAchievedCombo.Clear();
            textBoxOsuAccuracy.Text = F2(100.0);
            textBoxOsuMisses.Text = "0";
            checkBoxOsuHD.Checked = false;
            checkBoxOsuHR.Checked = false;
            checkBoxOsuDT.Checked = false;
            checkBoxOsuHT.Checked = false;
            checkBoxOsuEZ.Checked = false;
            checkBoxOsuFL.Checked = false;
            checkBoxOsuNF.Checked = false;
            labelOsuResult.Text = string.Empty;
        }


        /// <summary>
        /// Builds the form's controls and layout
        /// </summary>
        private void InitializeComponent()
        {
            // Initialize buttons for switching modes
            buttonOsu = new Button{ Enabled = true, Location = new Point(10, 10), Size = new Size(75, 30), Text = "osu!" };
            buttonOsu.Click += new EventHandler(buttonOsu_Click);

            buttonTaiko = new Button { Location = new Point(95, 10), Size = new Size(75, 30), Text = "Taiko" };
            buttonTaiko.Click += new EventHandler(buttonTaiko_Click);

            buttonCtB = new Button { Location = new Point(182, 10), Size = new Size(140, 30), Text = "Catch the Beat" };
            buttonCtB.Click += new EventHandler(buttonCtB_Click);

            buttonMania = new Button { Location = new Point(335, 10), Size = new Size(75, 30), Text = "Mania" };
            buttonMania.Click += new EventHandler(buttonMania_Click);

            labelMode = new Label { AutoSize = true, Location = new Point(10, 50), Text = "Mode" };

            // Initialize panels
            panelTaiko = new Panel { Location = new Point(10, 70), Size = new Size(400, 400), Visible = false };
            panelMania = new Panel { Location = new Point(10, 70), Size = new Size(400, 400), Visible = false };
            panelCtB = new Panel { Location = new Point(10, 70), Size = new Size(400, 400), Visible = false };
            panelOsu = new Panel { Location = new Point(10, 70), Size = new Size(400, 400), Visible = false };

            // Taiko controls initialization
            labelTaikoStarRating = new Label { AutoSize = true, Location = new Point(10, 10), Text = "Star Rating:" };
            textBoxTaikoStarRating = new TextBox { Location = new Point(160, 7), Size = new Size(100, 20) };
            textBoxTaikoOD = new TextBox { Location = new Point(160, 37), Size = new Size(100, 20) };
            labelTaiko100Count = new Label { AutoSize = true, Location = new Point(10, 160), Text = "100 Count:" };
            labelTaikoOD = new Label { AutoSize = true, Location = new Point(10, 40), Text = "Overall Difficulty:" };
            textBoxTaiko100Count = new TextBox { Location = new Point(160, 157), Size = new Size(100, 20) };
            labelTaikoMaxCombo = new Label { AutoSize = true, Location = new Point(10, 70), Text = "Max Combo:" };
            textBoxTaikoMaxCombo = new TextBox { Location = new Point(160, 67), Size = new Size(100, 20) };
            labelTaikoAccuracy = new Label { AutoSize = true, Location = new Point(10, 130), Text = "Accuracy:" };
            textBoxTaikoAccuracy = new TextBox { Location = new Point(160, 127), Size = new Size(100, 20) };
            textBoxTaikoAccuracy.Text = F2(100.0);
            labelTaikoMisses = new Label { AutoSize = true, Location = new Point(10, 190), Text = "Misses:" };
            textBoxTaikoMisses = new TextBox { Location = new Point(160, 187), Size = new Size(100, 20) };
            textBoxTaikoMisses.Text = "0";
            checkBoxTaikoHD = new CheckBox { AutoSize = true, Location = new Point(10, 225), Text = "HD" };
            checkBoxTaikoHR = new CheckBox { AutoSize = true, Location = new Point(100, 225), Text = "HR" };
            checkBoxTaikoDT = new CheckBox { AutoSize = true, Location = new Point(190, 225), Text = "DT" };
            checkBoxTaikoFL = new CheckBox { AutoSize = true, Location = new Point(280, 225), Text = "FL" };
            checkBoxTaikoNF = new CheckBox { AutoSize = true, Location = new Point(10, 255), Text = "NF" };
            checkBoxTaikoEZ = new CheckBox { AutoSize = true, Location = new Point(100, 255), Text = "EZ" };
            checkBoxTaikoHT = new CheckBox { AutoSize = true, Location = new Point(190, 255), Text = "HT" };
            checkBoxTaikoSpecify100Count = new CheckBox { AutoSize = true, Location = new Point(270, 158), Text = "Specify 100s" };
            buttonTaikoCalculate = new Button { Location = new Point(10, 290), Size = new Size(100, 30), Text = "Calculate" };
            buttonTaikoCalculate.Click += new EventHandler(buttonTaikoCalculate_Click);
            buttonTaikoClear = new Button { Location = new Point(120, 290), Size = new Size(75, 30), Text = "Clear" };
            buttonTaikoClear.Click += new EventHandler(buttonTaikoClear_Click);
            labelTaikoResult = new Label();
            labelTaikoResult.AutoSize = true;
            labelTaikoResult.Location = new Point(10, 340);
            labelTaikoResult.Size = new Size(0, 14);
            labelTaikoResult.ForeColor = Color.Blue;
            panelTaiko.Controls.Add(labelTaikoStarRating);
            panelTaiko.Controls.Add(textBoxTaikoStarRating);
            panelTaiko.Controls.Add(labelTaiko100Count);
            panelTaiko.Controls.Add(textBoxTaiko100Count);
            panelTaiko.Controls.Add(labelTaikoOD);
            panelTaiko.Controls.Add(textBoxTaikoOD);
            panelTaiko.Controls.Add(labelTaikoMaxCombo);
            panelTaiko.Controls.Add(textBoxTaikoMaxCombo);
            panelTaiko.Controls.Add(labelTaikoAccuracy);
            panelTaiko.Controls.Add(textBoxTaikoAccuracy);
            panelTaiko.Controls.Add(labelTaikoMisses);
            panelTaiko.Controls.Add(textBoxTaikoMisses);
            panelTaiko.Controls.Add(checkBoxTaikoHD);
            panelTaiko.Controls.Add(checkBoxTaikoFL);
            panelTaiko.Controls.Add(checkBoxTaikoHR);
            panelTaiko.Controls.Add(checkBoxTaikoDT);
            panelTaiko.Controls.Add(checkBoxTaikoNF);
            panelTaiko.Controls.Add(checkBoxTaikoEZ);
            panelTaiko.Controls.Add(checkBoxTaikoHT);
            panelTaiko.Controls.Add(checkBoxTaikoSpecify100Count);
            panelTaiko.Controls.Add(buttonTaikoCalculate);
            panelTaiko.Controls.Add(buttonTaikoClear);
            panelTaiko.Controls.Add(labelTaikoResult);
            labelTaikoAchievedCombo = new Label { AutoSize = true, Location = new Point(10, 100), Text = "Achieved Combo:" };
            textBoxTaikoAchievedCombo = new TextBox { Location = new Point(160, 97), Size = new Size(100, 20) };
            panelTaiko.Controls.Add(labelTaikoAchievedCombo);
            panelTaiko.Controls.Add(textBoxTaikoAchievedCombo);

            // CTB controls initialization
            labelCtBStarRating = new Label { AutoSize = true, Location = new Point(10, 10), Text = "Star Rating:" };
            textBoxCtBStarRating = new TextBox { Location = new Point(160, 7), Size = new Size(100, 20) };
            labelCtBApprRate = new Label { AutoSize = true, Location = new Point(10, 40), Text = "Approach Rate:" };
            textBoxCtBApprRate = new TextBox { Location = new Point(160, 37), Size = new Size(100, 20) };
            labelCtBMaxCombo = new Label { AutoSize = true, Location = new Point(10, 70), Text = "Max Combo:" };
            textBoxCtBMaxCombo = new TextBox { Location = new Point(160, 67), Size = new Size(100, 20) };
            labelCtBAccuracy = new Label { AutoSize = true, Location = new Point(10, 130), Text = "Accuracy:" };
            textBoxCtBAccuracy = new TextBox { Location = new Point(160, 127), Size = new Size(100, 20) };
            textBoxCtBAccuracy.Text = F2(100.0);
            labelCtBMisses = new Label { AutoSize = true, Location = new Point(10, 160), Text = "Misses:" };
            textBoxCtBMisses = new TextBox { Location = new Point(160, 157), Size = new Size(100, 20) };
            textBoxCtBMisses.Text = "0";
            checkBoxCtBHD = new CheckBox { AutoSize = true, Location = new Point(10, 195), Text = "HD" };
            checkBoxCtBFL = new CheckBox { AutoSize = true, Location = new Point(100, 195), Text = "FL" };
            buttonCtBCalculate = new Button { Location = new Point(10, 230), Size = new Size(100, 30), Text = "Calculate" };
            buttonCtBCalculate.Click += new EventHandler(buttonCtBCalculate_Click);
            buttonCtBClear = new Button { Location = new Point(120, 230), Size = new Size(75, 30), Text = "Clear" };
            buttonCtBClear.Click += new EventHandler(buttonCtBClear_Click);
            labelCtBResult = new Label();
            labelCtBResult.AutoSize = true;
            labelCtBResult.Location = new Point(10, 280);
            labelCtBResult.Size = new Size(0, 14);
            labelCtBResult.ForeColor = Color.Blue;
            panelCtB.Controls.Add(labelCtBStarRating);
            panelCtB.Controls.Add(textBoxCtBStarRating);
            panelCtB.Controls.Add(labelCtBApprRate);
            panelCtB.Controls.Add(textBoxCtBApprRate);
            panelCtB.Controls.Add(labelCtBMaxCombo);
            panelCtB.Controls.Add(textBoxCtBMaxCombo);
            panelCtB.Controls.Add(labelCtBAccuracy);
            panelCtB.Controls.Add(textBoxCtBAccuracy);
            panelCtB.Controls.Add(labelCtBMisses);
            panelCtB.Controls.Add(textBoxCtBMisses);
            panelCtB.Controls.Add(checkBoxCtBHD);
            panelCtB.Controls.Add(checkBoxCtBFL);
            panelCtB.Controls.Add(buttonCtBCalculate);
            panelCtB.Controls.Add(buttonCtBClear);
            panelCtB.Controls.Add(labelCtBResult);
            labelCtBAchievedCombo = new Label { AutoSize = true, Location = new Point(10, 100), Text = "Achieved Combo:" };
            textBoxCtBAchievedCombo = new TextBox { Location = new Point(160, 97), Size = new Size(100, 20) };
            panelCtB.Controls.Add(labelCtBAchievedCombo);
            panelCtB.Controls.Add(textBoxCtBAchievedCombo);

            // Mania controls initialization
            labelManiaStarRating = new Label { AutoSize = true, Location = new Point(10, 10), Text = "Star Rating:" };
            textBoxManiaStarRating = new TextBox { Location = new Point(160, 7), Size = new Size(100, 20) };
            labelManiaMaxCombo = new Label { AutoSize = true, Location = new Point(10, 40), Text = "Max Combo:" };
            textBoxManiaMaxCombo = new TextBox { Location = new Point(160, 37), Size = new Size(100, 20) };
            labelManiaAccuracy = new Label { AutoSize = true, Location = new Point(10, 100), Text = "Accuracy:" };
            textBoxManiaAccuracy = new TextBox { Location = new Point(160, 97), Size = new Size(100, 20) };
            textBoxManiaAccuracy.Text = F2(100.0);
            labelManiaMisses = new Label { AutoSize = true, Location = new Point(10, 130), Text = "Misses:" };
            textBoxManiaMisses = new TextBox { Location = new Point(160, 127), Size = new Size(100, 20) };
            textBoxManiaMisses.Text = "0";
            checkBoxManiaPerfect = new CheckBox { AutoSize = true, Location = new Point(10, 165), Text = "Perfect SS" };
            checkBoxManiaNF = new CheckBox { AutoSize = true, Location = new Point(10, 195), Text = "NF" };
            checkBoxManiaEZ = new CheckBox { AutoSize = true, Location = new Point(100, 195), Text = "EZ" };
            buttonManiaCalculate = new Button { Location = new Point(10, 230), Size = new Size(100, 30), Text = "Calculate" };
            buttonManiaCalculate.Click += new EventHandler(buttonManiaCalculate_Click);
            buttonManiaClear = new Button { Location = new Point(120, 230), Size = new Size(75, 30), Text = "Clear" };
            buttonManiaClear.Click += new EventHandler(buttonManiaClear_Click);
            labelManiaResult = new Label();
            labelManiaResult.AutoSize = true;
            labelManiaResult.Location = new Point(10, 280);
            labelManiaResult.Size = new Size(0, 14);
            labelManiaResult.ForeColor = Color.Blue;
            panelMania.Controls.Add(labelManiaStarRating);
            panelMania.Controls.Add(textBoxManiaStarRating);
            panelMania.Controls.Add(labelManiaMaxCombo);
            panelMania.Controls.Add(textBoxManiaMaxCombo);
            panelMania.Controls.Add(labelManiaAccuracy);
            panelMania.Controls.Add(textBoxManiaAccuracy);
            panelMania.Controls.Add(checkBoxManiaPerfect);
            panelMania.Controls.Add(checkBoxManiaNF);
            panelMania.Controls.Add(checkBoxManiaEZ);
            panelMania.Controls.Add(buttonManiaCalculate);
            panelMania.Controls.Add(buttonManiaClear);
            panelMania.Controls.Add(labelManiaResult);
            panelMania.Controls.Add(labelManiaMisses);
            panelMania.Controls.Add(textBoxManiaMisses);
            labelManiaAchievedCombo = new Label { AutoSize = true, Location = new Point(10, 70), Text = "Achieved Combo:" };
            textBoxManiaAchievedCombo = new TextBox { Location = new Point(160, 67), Size = new Size(100, 20) };
            panelMania.Controls.Add(labelManiaAchievedCombo);
            panelMania.Controls.Add(textBoxManiaAchievedCombo);

            // std controls initialization
            labelOsuStarRating = new Label { AutoSize = true, Location = new Point(10, 10), Text = "Star Rating:" };
            textBoxOsuStarRating = new TextBox { Location = new Point(160, 7), Size = new Size(100, 20) };
            labelOsuAR = new Label { AutoSize = true, Location = new Point(10, 40), Text = "Approach Rate:" };
            textBoxOsuAR = new TextBox { Location = new Point(160, 37), Size = new Size(100, 20) };
            labelOsuOD = new Label { AutoSize = true, Location = new Point(10, 70), Text = "Overall Difficulty:" };
            textBoxOsuOD = new TextBox { Location = new Point(160, 67), Size = new Size(100, 20) };
            labelOsuMaxCombo = new Label { AutoSize = true, Location = new Point(10, 100), Text = "Max Combo:" };
            textBoxOsuMaxCombo = new TextBox { Location = new Point(160, 97), Size = new Size(100, 20) };
            labelOsuAccuracy = new Label { AutoSize = true, Location = new Point(10, 160), Text = "Accuracy:" };
            textBoxOsuAccuracy = new TextBox { Location = new Point(160, 157), Size = new Size(100, 20) };
            textBoxOsuAccuracy.Text = F2(100.0);
            labelOsuMisses = new Label { AutoSize = true, Location = new Point(10, 190), Text = "Misses:" };
            textBoxOsuMisses = new TextBox { Location = new Point(160, 187), Size = new Size(100, 20) };
            textBoxOsuMisses.Text = "0";
            checkBoxOsuHD = new CheckBox { AutoSize = true, Location = new Point(10, 225), Text = "HD" };
            checkBoxOsuHR = new CheckBox { AutoSize = true, Location = new Point(100, 225), Text = "HR" };
            checkBoxOsuDT = new CheckBox { AutoSize = true, Location = new Point(190, 225), Text = "DT" };
            checkBoxOsuFL = new CheckBox { AutoSize = true, Location = new Point(280, 225), Text = "FL" };
            checkBoxOsuNF = new CheckBox { AutoSize = true, Location = new Point(10, 255), Text = "NF" };
            checkBoxOsuEZ = new CheckBox { AutoSize = true, Location = new Point(100, 255), Text = "EZ" };
            checkBoxOsuHT = new CheckBox { AutoSize = true, Location = new Point(190, 255), Text = "HT" };
            buttonOsuCalculate = new Button { Location = new Point(10, 290), Size = new Size(100, 30), Text = "Calculate" };
            buttonOsuCalculate.Click += new EventHandler(buttonOsuCalculate_Click);
            buttonOsuClear = new Button { Location = new Point(120, 290), Size = new Size(75, 30), Text = "Clear" };
            buttonOsuClear.Click += new EventHandler(buttonOsuClear_Click);
            labelOsuResult = new Label();
            labelOsuResult.AutoSize = true;
            labelOsuResult.Location = new Point(10, 340);
            labelOsuResult.Size = new Size(0, 14);
            labelOsuResult.ForeColor = Color.Blue;
            labelOsuAchievedCombo = new Label { AutoSize = true, Location = new Point(10, 130), Text = "Achieved Combo:" };
            textBoxOsuAchievedCombo = new TextBox { Location = new Point(160, 127), Size = new Size(100, 20) };
            panelOsu.Controls.Add(labelOsuStarRating);
            panelOsu.Controls.Add(textBoxOsuStarRating);
            panelOsu.Controls.Add(labelOsuAR);
            panelOsu.Controls.Add(textBoxOsuAR);
            panelOsu.Controls.Add(labelOsuOD);
            panelOsu.Controls.Add(textBoxOsuOD);
            panelOsu.Controls.Add(labelOsuMaxCombo);
            panelOsu.Controls.Add(textBoxOsuMaxCombo);
            panelOsu.Controls.Add(labelOsuAccuracy);
            panelOsu.Controls.Add(textBoxOsuAccuracy);
            panelOsu.Controls.Add(labelOsuMisses);
            panelOsu.Controls.Add(textBoxOsuMisses);
            panelOsu.Controls.Add(checkBoxOsuHD);
            panelOsu.Controls.Add(checkBoxOsuHR);
            panelOsu.Controls.Add(checkBoxOsuDT);
            panelOsu.Controls.Add(checkBoxOsuFL);
            panelOsu.Controls.Add(checkBoxOsuNF);
            panelOsu.Controls.Add(checkBoxOsuEZ);
            panelOsu.Controls.Add(checkBoxOsuHT);
            panelOsu.Controls.Add(buttonOsuCalculate);
            panelOsu.Controls.Add(buttonOsuClear);
            panelOsu.Controls.Add(labelOsuResult);
            panelOsu.Controls.Add(labelOsuAchievedCombo);
            panelOsu.Controls.Add(textBoxOsuAchievedCombo);

            // Add controls to the form
            Controls.Add(buttonOsu);
            Controls.Add(buttonTaiko);
            Controls.Add(buttonCtB);
            Controls.Add(buttonMania);
            Controls.Add(labelMode);
            Controls.Add(panelCtB);
            Controls.Add(panelTaiko);
            Controls.Add(panelMania);
            Controls.Add(panelOsu);

            // Set form properties
            ClientSize = new Size(420, 500);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PPCalculatorForm";
            Text = "PP Calculator";
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
