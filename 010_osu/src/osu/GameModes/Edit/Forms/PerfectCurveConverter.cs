/*
 * Rewrites the curves of the sliders selected in the editor. Three-point perfect-curve sliders
 * become a Bezier or a piecewise-linear copy of their circular arc, and sliders with a positive
 * B-spline degree become a Bezier approximation through PerfectCurveHelper. When shown, the dialog
 * pushes an undo step and snapshots each selected slider's points, curve type and degree. Every
 * preview restores that snapshot before converting again, so repeated previews never stack. Small
 * runs convert on the UI thread. Mapping Tools Bezier runs over more than twenty sliders go
 * through a BackgroundWorker that hands each slider back to the UI thread and reports progress. OK
 * keeps the result; Reset, Cancel, a cancelled run or closing without OK put the snapshot back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using System.ComponentModel;
using osu.Configuration;
using osu.Graphics.Notifications;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace osu.GameModes.Edit.Forms
{
    /// <summary>
    /// Dialog form whose settings are read from and written back to ConfigManager. All slider edits
    /// go through the snapshot maps captured in OnShown, which must run before any preview or
    /// revert.
    /// </summary>
    public class PerfectCurveConverter : osu_common.Helpers.pForm
    {
        /// <summary>
        /// Stays false until OnShown has set every control. Until then radArcMode_CheckedChanged,
        /// which fires when the radios are checked during setup, does not start a preview.
        /// </summary>
        private bool firstLoadComplete = false;
        /// <summary>
        /// Written only by UpdateCurveType, where it decides which curve preference is saved;
        /// PreviewChanges reads the radios directly instead.
        /// </summary>
        private CurveTypes chosenCurveType;

        /// <summary>
        /// The three arc-mode radios share groupArcMode, so exactly one is checked. PreviewChanges
        /// maps them to easy-arc, user-controlled or Mapping Tools Bezier conversion.
        /// </summary>
        private RadioButton radEasyArc;
        private RadioButton radUserArc;
        private RadioButton radMappingToolsBezierConverter;

        /// <summary>
        /// Kept in step with txtPoints by UpdateNumPoints; both are limited to 4–50 points.
        /// </summary>
        private TrackBar trackPoints;
        private TextBox txtPoints;
        private Label lblPoints1;
        private Label lblPoints2;

        private GroupBox groupArcMode;
        private GroupBox groupCurveType;
        private RadioButton radCurveCatmull;
        private RadioButton radCurveBezier;
        private RadioButton radCurveLinear;

        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonReset;
        private Button buttonPreview;

        // Controls for progress indication
        private ProgressBar progressBar;
        private Label lblProgress;
        private Button buttonCancelOperation;
        /// <summary>
        /// Created once in the constructor and reused for every background run; IsBusy guards
        /// against a second start or a cancel with nothing running.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// True from StartBackgroundConversion until RunWorkerCompleted. While set, every preview,
        /// reset and setting handler returns early, so the snapshot is not touched mid-run.
        /// </summary>
        private bool isProcessing = false;
        /// <summary>
        /// Set by btnOK_Click just before Close so OnFormClosing keeps the converted curves instead
        /// of reverting them.
        /// </summary>
        private bool closeConfirmed = false;

        // Store selected sliders and their original state
        private List<SliderOsu> selectedSliders;
        /// <summary>
        /// Keyed by slider reference, holding a copy of each slider's points at capture time. This
        /// is the source every preview and revert restores from.
        /// </summary>
        private Dictionary<SliderOsu, List<Vector2>> originalPointsMap;
        private Dictionary<SliderOsu, CurveTypes> originalCurveTypeMap;
        /// <summary>
        /// Holds the nullable degree as captured; a value above zero marks the slider as a B-spline
        /// to convert.
        /// </summary>
        private Dictionary<SliderOsu, int?> originalBSplineDegreeMap;

        /// <summary>
        /// Parses "x:y" pairs separated by '|' with the invariant culture, so a '.' decimal works
        /// on any locale; "1.0:0.0|2:3" gives (1,0) and (2,3). A pair without ':' throws
        /// IndexOutOfRangeException.
        /// </summary>
        static Vector2[] GetPointsArray(string str)
        {
            var pointsStr = str.Split('|');
            var points = new Vector2[pointsStr.Length];
            for (int i = 0; i < pointsStr.Length; ++i)
            {
                var xyStr = pointsStr[i].Split(':');
                points[i] = new Vector2(
                    float.Parse(xyStr[0], System.Globalization.CultureInfo.InvariantCulture),
                    float.Parse(xyStr[1], System.Globalization.CultureInfo.InvariantCulture));
            }
            return points;
        }

        /// <summary>
        /// Represents a preset for circle bezier conversions.
        /// </summary>
        private readonly struct CircleBezierPreset
        {
            /// <summary>
            /// Largest arc angle, in radians, this preset is picked for. ConvertToBezier takes the
            /// first preset whose MaxAngle is at least the arc's ThetaRange.
            /// </summary>
            public readonly double MaxAngle;
            public readonly Vector2[] Points;
            public readonly double PrecomputedLastAngle;

            /// <summary>
            /// The points array must hold at least one point; an empty array throws when the last
            /// point is read.
            /// </summary>
            public CircleBezierPreset(double maxAngle, Vector2[] points)
            {
                MaxAngle = maxAngle;
                Points = points;

                // Precompute the angle of the last point.
                Vector2 lastPoint = points[points.Length - 1];
                // Atan2 returns an angle in (-π, π], so points below the X axis come out negative.
                PrecomputedLastAngle = Math.Atan2(lastPoint.Y, lastPoint.X);
                // Negative angles move up by one full turn, so angles run over [0, 2π). A last
                // point at (0,-1) gives -π/2, stored as 3π/2.
                if (PrecomputedLastAngle < 0) PrecomputedLastAngle += 2 * Math.PI;
            }
        }

        /// <summary>
        /// Settings for a background conversion run.
        /// </summary>
        private struct ConversionParameters
        {
            /// <summary>
            /// Copied together as one boxed argument for RunWorkerAsync, then unboxed in
            /// BackgroundWorker_DoWork and passed on to each ConvertSliderOnUIThread call.
            /// </summary>
            public bool EasyArcMode;
            public bool BezierMode;
            public int UserNumPoints;
            public CurveTypes FinalCurveType;
            /// <summary>
            /// Built by PreviewChanges; the worker reads it by index and its count sets the
            /// progress bar maximum.
            /// </summary>
            public List<SliderConversionData> ValidSliders;
        }

        /// <summary>
        /// A slider to convert together with its original control points.
        /// </summary>
        private struct SliderConversionData
        {
            public SliderOsu Slider;
            /// <summary>
            /// The same list instance stored in originalPointsMap, not a copy, so changing it would
            /// also change the snapshot.
            /// </summary>
            public List<Vector2> OriginalPoints;
        }

        // Static array of CircleBezierPreset to avoid repeated allocations
        private static readonly CircleBezierPreset[] CirclePresets = new[]
        {
            new CircleBezierPreset(0.4993379862754501, GetPointsArray("1.0:0.0|1.0:0.2549893626632736|0.8778997558480327:0.47884446188920726")),
            new CircleBezierPreset(1.7579419829169447, GetPointsArray("1.0:0.0|1.0:0.6263026|0.42931178:1.0990661|-0.18605515:0.9825393")),
            new CircleBezierPreset(3.1385246920140215, GetPointsArray("1.0:0.0|1.0:0.87084764|0.002304826:1.5033062|-0.9973236:0.8739115|-0.9999953:0.0030679568")),
            new CircleBezierPreset(5.69720464620727, GetPointsArray("1.0:0.0|1.0:1.4137783|-1.4305235:2.0779421|-2.3410065:-0.94017583|0.05132711:-1.7309346|0.8331702:-0.5530167")),
            new CircleBezierPreset(2*Math.PI, GetPointsArray("1.0:0.0|1.0:1.2447058|-0.8526471:2.118367|-2.6211002:7.854936e-06|-0.8526448:-2.118357|1.0:-1.2447058|1.0:-2.4492937e-16"))
        };

        /// <summary>
        /// Last accepted point count. It is kept as a float and cast to int when read.
        /// </summary>
        private float lastNumPoints = ConfigManager.sPerfectCurveConverterUserPoints;

        /// <summary>
        /// Builds the controls first, because the worker setup and the colour pass both use fields
        /// that InitializeComponent creates.
        /// </summary>
        public PerfectCurveConverter()
        {
            InitializeComponent();
            // Wires the worker once here; a run only starts later, from PreviewChanges.
            InitializeBackgroundWorker();

            // Apply dark mode if enabled
            ApplyDarkModeIfNeeded();
        }

        private void InitializeBackgroundWorker()
        {
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
            backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Picks one of two fixed colour sets from ConfigManager.sFormDarkMode. It only runs from
        /// the constructor, so a change to the setting shows the next time the dialog opens.
        /// </summary>
        private void ApplyDarkModeIfNeeded()
        {
            // Apply dark mode if enabled
            if (ConfigManager.sFormDarkMode)
            {
                // Dark mode paints containers with darkModeBackground and input boxes with
                // darkModeBackgroundItem, with white text throughout.
                this.BackColor = Constants.General.darkModeBackground;

                // Set text colors for form controls
                foreach (RadioButton radio in new[] { radCurveCatmull, radCurveBezier, radCurveLinear, radEasyArc, radUserArc, radMappingToolsBezierConverter })
                {
                    radio.BackColor = Constants.General.darkModeBackground;
                    radio.ForeColor = Color.White;
                }

                lblPoints1.BackColor = Constants.General.darkModeBackground;
                lblPoints2.BackColor = Constants.General.darkModeBackground;
                txtPoints.BackColor = Constants.General.darkModeBackgroundItem;

                lblPoints1.ForeColor = Color.White;
                lblPoints2.ForeColor = Color.White;
                txtPoints.ForeColor = Color.White;

                groupCurveType.BackColor = Constants.General.darkModeBackground;
                groupArcMode.BackColor = Constants.General.darkModeBackground;
                groupArcMode.ForeColor = Color.White;
                groupCurveType.ForeColor = Color.White;

                // Set progress controls colors
                progressBar.BackColor = Constants.General.darkModeBackgroundItem;
                lblProgress.BackColor = Constants.General.darkModeBackground;
                lblProgress.ForeColor = Color.White;

                // Set button colors
                buttonOK.BackColor = Color.DarkGreen;
                buttonCancel.BackColor = Color.DarkRed;
                buttonReset.BackColor = Color.DarkBlue;
                buttonPreview.BackColor = Color.DarkViolet;
                buttonCancelOperation.BackColor = Color.OrangeRed;

                buttonOK.ForeColor = Color.White;
                buttonCancel.ForeColor = Color.White;
                buttonReset.ForeColor = Color.White;
                buttonPreview.ForeColor = Color.White;
                buttonCancelOperation.ForeColor = Color.White;
            }
            else
            {
                // Light mode paints containers with ControlLightLight, input boxes and buttons
                // white, and text black.
                this.BackColor = SystemColors.ControlLightLight;

                // Set text colors for form controls - light mode
                foreach (RadioButton radio in new[] { radCurveCatmull, radCurveBezier, radCurveLinear, radEasyArc, radUserArc, radMappingToolsBezierConverter })
                {
                    radio.BackColor = SystemColors.ControlLightLight;
                    radio.ForeColor = Color.Black;
                }

                lblPoints1.BackColor = SystemColors.ControlLightLight;
                lblPoints2.BackColor = SystemColors.ControlLightLight;
                txtPoints.BackColor = Color.White;

                lblPoints1.ForeColor = Color.Black;
                lblPoints2.ForeColor = Color.Black;
                txtPoints.ForeColor = Color.Black;

                groupCurveType.BackColor = SystemColors.ControlLightLight;
                groupArcMode.BackColor = SystemColors.ControlLightLight;
                groupArcMode.ForeColor = Color.Black;
                groupCurveType.ForeColor = Color.Black;

                // Set progress controls colors
                progressBar.BackColor = Color.White;
                lblProgress.BackColor = SystemColors.ControlLightLight;
                lblProgress.ForeColor = Color.Black;

                // Set button colors for light mode
                buttonOK.BackColor = Color.White;
                buttonCancel.BackColor = Color.White;
                buttonReset.BackColor = Color.White;
                buttonPreview.BackColor = Color.White;
                buttonCancelOperation.BackColor = Color.White;

                buttonOK.ForeColor = Color.Black;
                buttonCancel.ForeColor = Color.Black;
                buttonReset.ForeColor = Color.Black;
                buttonPreview.ForeColor = Color.Black;
                buttonCancelOperation.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Runs after the form is first displayed. The undo point comes before any slider is
        /// touched, so one editor undo reverses the whole conversion.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Create an undo point before making changes
            Editor.Instance.UndoPush();

            // Initialize controls based on configuration
            lastNumPoints = ConfigManager.sPerfectCurveConverterUserPoints;
            // The stored count must lie within the track bar's 4–50 range, or the TrackBar setter
            // throws ArgumentOutOfRangeException. Setting Value from code does not raise Scroll.
            trackPoints.Value = ConfigManager.sPerfectCurveConverterUserPoints;
            // Setting Text raises txtPoints_TextChanged, which runs UpdateNumPoints and clamps and
            // saves the value again.
            txtPoints.Text = ConfigManager.sPerfectCurveConverterUserPoints.ToString();

            // Set conversion mode
            if (ConfigManager.sPerfectCurveConverterTypePreference == 0)
            {
                radEasyArc.Checked = true;
                buttonPreview.Visible = true;
            }
            else if (ConfigManager.sPerfectCurveConverterTypePreference == 1)
            {
                radUserArc.Checked = true;
            }
            else
            {
                radMappingToolsBezierConverter.Checked = true;
            }

            // Set curve type
            switch (ConfigManager.sPerfectCurveConverterUserCurvePreference)
            {
                // Checking a curve radio here starts no preview, because radCurve_CheckedChanged
                // is only attached by AttachEventHandlers further down.
                case 0: radCurveCatmull.Checked = true; break;
                case 1: radCurveBezier.Checked = true; break;
                case 2: radCurveLinear.Checked = true; break;
                default: radCurveCatmull.Checked = true; break;
            }

            // Store selected sliders and their original points
            CaptureSelectedSliders();

            // Set up event handlers after all controls are initialized
            AttachEventHandlers();
            // Set only after the snapshot exists. Later mode changes can then preview, and
            // PreviewChanges has selectedSliders to read.
            firstLoadComplete = true;

            // Live preview on form load
            PreviewChanges();
        }

        /// <summary>
        /// Captures selected sliders and stores their original state for preview and reset functions.
        /// </summary>
        private void CaptureSelectedSliders()
        {
            // Rebuilds all four collections from the editor's current selection. Objects that are
            // not SliderOsu are skipped, and an empty selection leaves every collection empty, so
            // previews then do nothing.
            var hitObjects = Editor.Instance.Compose.selectedObjects;
            selectedSliders = new List<SliderOsu>();
            originalPointsMap = new Dictionary<SliderOsu, List<Vector2>>();
            originalCurveTypeMap = new Dictionary<SliderOsu, CurveTypes>();
            originalBSplineDegreeMap = new Dictionary<SliderOsu, int?>();

            foreach (var hitObject in hitObjects)
            {
                if (hitObject is SliderOsu slider)
                {
                    selectedSliders.Add(slider);
                    // Copies the point list, so later edits to sliderCurvePoints leave this
                    // snapshot unchanged.
                    originalPointsMap[slider] = new List<Vector2>(slider.sliderCurvePoints);
                    originalCurveTypeMap[slider] = slider.CurveType;
                    originalBSplineDegreeMap[slider] = slider.BSplineDegree;
                }
            }
        }

        /// <summary>
        /// Attaches event handlers to UI controls.
        /// </summary>
        private void AttachEventHandlers()
        {
            // Attached late on purpose: each handler calls PreviewChanges, which needs the
            // snapshot from CaptureSelectedSliders.
            radCurveCatmull.CheckedChanged += radCurve_CheckedChanged;
            radCurveBezier.CheckedChanged += radCurve_CheckedChanged;
            radCurveLinear.CheckedChanged += radCurve_CheckedChanged;
        }

        /// <summary>
        /// Toggle UI controls enabled state during processing.
        /// </summary>
        private void SetUIEnabled(bool enabled)
        {
            // Disable all controls during processing
            radEasyArc.Enabled = enabled;
            radUserArc.Enabled = enabled;
            radMappingToolsBezierConverter.Enabled = enabled;
            radCurveCatmull.Enabled = enabled;
            radCurveBezier.Enabled = enabled;
            radCurveLinear.Enabled = enabled;
            // Even when enabling, the point controls stay disabled unless the user-controlled mode
            // is chosen, because the other two modes pick their own point count.
            trackPoints.Enabled = enabled && !radEasyArc.Checked && !radMappingToolsBezierConverter.Checked;
            txtPoints.Enabled = enabled && !radEasyArc.Checked && !radMappingToolsBezierConverter.Checked;

            // Handle other controls
            buttonOK.Enabled = enabled;
            buttonPreview.Enabled = enabled;
            buttonReset.Enabled = enabled;

            // Show/hide progress controls
            progressBar.Visible = !enabled;
            // The progress controls sit over the point-count area and show only while the rest of
            // the dialog is disabled.
            lblProgress.Visible = !enabled;
            buttonCancelOperation.Visible = !enabled;
        }

        /// <summary>
        /// Apply the current conversion settings to the selected sliders for preview.
        /// </summary>
        /// <remarks>
        /// When converting many sliders with Mapping Tools Bezier, use background processing.
        /// </remarks>
        private void PreviewChanges()
        {
            // Rebuilds every valid slider from its snapshot with the current settings. It returns
            // while a background run is active, so a second run is never started.
            if (isProcessing)
                return; // Don't interrupt processing

            // Update UI state
            bool easyArcMode = radEasyArc.Checked;
            bool bezierMode = radMappingToolsBezierConverter.Checked;
            // The cast drops any fraction of lastNumPoints, which UpdateNumPoints only ever sets
            // to whole numbers anyway.
            int userNumPoints = (int)lastNumPoints;

            CurveTypes finalCurveType;
            // The two automatic modes always produce a Bezier curve type. Only the user-controlled
            // mode honours the curve radios, falling back to Catmull.
            if (easyArcMode || bezierMode)
                finalCurveType = CurveTypes.Bezier;
            else if (radCurveCatmull.Checked)
                finalCurveType = CurveTypes.Catmull;
            else if (radCurveBezier.Checked)
                finalCurveType = CurveTypes.Bezier;
            else if (radCurveLinear.Checked)
                finalCurveType = CurveTypes.Linear;
            else
                finalCurveType = CurveTypes.Catmull;

            // First identify which sliders need conversion (have 3 points or are B-splines)
            var validSliders = new List<SliderConversionData>();

            foreach (var slider in selectedSliders)
            {
                if (originalPointsMap.TryGetValue(slider, out var originalPoints) &&
                    originalCurveTypeMap.TryGetValue(slider, out var originalCurveType))
                {
                    // A perfect-curve slider qualifies only with exactly three points; one with
                    // two or four points is left alone.
                    bool isPerfectCurveSlider = originalPoints.Count == 3 && originalCurveType == CurveTypes.PerfectCurve;
                    bool isBSpline = originalBSplineDegreeMap.TryGetValue(slider, out var degree) && degree.HasValue && degree.Value > 0;

                    if (isPerfectCurveSlider || isBSpline)
                    {
                        // The duplicate-point check applies only to perfect curves. A B-spline
                        // qualifies even with repeated points, and (0,0),(0,0),(5,5) as a perfect
                        // curve is skipped.
                        if (!isPerfectCurveSlider || !HasDuplicateConsecutivePoints(originalPoints))
                        {
                            validSliders.Add(new SliderConversionData
                            {
                                Slider = slider,
                                OriginalPoints = originalPoints
                            });
                        }
                    }
                }
            }

            // For Mapping Tools Bezier mode with many sliders, use background processing
            if (bezierMode && validSliders.Count > 20)
            {
                // Only the Mapping Tools Bezier mode with more than twenty sliders goes to the
                // worker; twenty or fewer, or any other mode, converts at once.
                StartBackgroundConversion(new ConversionParameters
                {
                    EasyArcMode = easyArcMode,
                    BezierMode = bezierMode,
                    UserNumPoints = userNumPoints,
                    FinalCurveType = finalCurveType,
                    ValidSliders = validSliders
                });
            }
            else
            {
                // Process sliders — B-splines always converted to Bezier; perfect curves follow current mode.
                ProcessSlidersImmediate(validSliders, easyArcMode, bezierMode, userNumPoints, finalCurveType);
            }
        }

        /// <summary>
        /// Process sliders immediately without background threading.
        /// Handles both perfect curve sliders and B-spline sliders.
        /// </summary>
        private void ProcessSlidersImmediate(
            List<SliderConversionData> validSliders,
            bool easyArcMode,
            bool bezierMode,
            int userNumPoints,
            CurveTypes finalCurveType)
        {
            // Each slider is first reset to its snapshot points and degree and recalculated, so a
            // conversion always starts from the original shape rather than the previous preview.
            foreach (var data in validSliders)
            {
                // Restore original points
                data.Slider.sliderCurvePoints.Clear();
                data.Slider.sliderCurvePoints.AddRange(data.OriginalPoints);
                // When no degree was captured, savedDegree keeps its default of null and the
                // slider follows the perfect-curve branch below.
                if (originalBSplineDegreeMap.TryGetValue(data.Slider, out var savedDegree))
                    data.Slider.BSplineDegree = savedDegree;
                // Recalculating after the restore brings the slider's derived data back in line
                // with the original points before the converters read it.
                data.Slider.UpdateCalculations(true);

                // A positive captured degree sends the slider to PerfectCurveHelper, and curve
                // type and degree are not changed here.
                if (savedDegree.HasValue && savedDegree.Value > 0)
                {
                    // True B-Spline always converts to bezier approximation.
                    PerfectCurveHelper.ConvertBSplineToBezier(data.Slider, data.OriginalPoints);
                }
                else
                {
                    // Perfect curve (3 control points): apply current mode.
                    if (bezierMode)
                        ConvertToBezier(data.Slider, data.OriginalPoints);
                    else
                        ConvertToLinearApproximation(data.Slider, data.OriginalPoints, easyArcMode, userNumPoints);

                    // CurveType and CurveTypeSavable are set to the same value, and the degree is
                    // cleared so the slider is no longer treated as a B-spline.
                    data.Slider.CurveType = finalCurveType;
                    data.Slider.CurveTypeSavable = finalCurveType;
                    data.Slider.BSplineDegree = null;
                    data.Slider.UpdateCalculations(true);
                }
            }
        }

        /// <summary>
        /// Start background conversion process for many sliders
        /// </summary>
        private void StartBackgroundConversion(ConversionParameters parameters)
        {
            // Sets the busy flag before any UI change, so a handler fired while the controls are
            // switched sees a run in progress.
            isProcessing = true;
            SetUIEnabled(false);
            buttonCancelOperation.Enabled = true;
            progressBar.Value = 0;
            // One progress step per slider; the worker reports i + 1, so the bar reaches Maximum
            // after the last slider.
            progressBar.Maximum = parameters.ValidSliders.Count;
            lblProgress.Text = $"Converting 0 of {parameters.ValidSliders.Count} sliders...";

            // Throws InvalidOperationException if the worker is still busy; isProcessing keeps
            // PreviewChanges from reaching this during a run.
            backgroundWorker.RunWorkerAsync(parameters);
        }

        /// <summary>
        /// Background worker method that performs the actual conversion work
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread. Cancellation is checked once before each slider, so a
            // slider already being converted always finishes.
            var parameters = (ConversionParameters)e.Argument;
            var worker = sender as BackgroundWorker;

            for (int i = 0; i < parameters.ValidSliders.Count; i++)
            {
                // Setting e.Cancel makes RunWorkerCompleted see Cancelled, which then restores
                // every snapshot.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                var data = parameters.ValidSliders[i];

                SliderConversionDelegate singleSliderConversionDelegate = new SliderConversionDelegate(ConvertSliderOnUIThread);
                // Invoke runs the conversion on the UI thread, because sliders and controls belong
                // to it, and blocks this thread until that slider is done.
                Invoke(singleSliderConversionDelegate, data, parameters);

                // Report progress even when using thread safe invokes
                worker.ReportProgress(i + 1, $"Converting {i + 1} of {parameters.ValidSliders.Count} sliders...");

                // Sleeps 10 ms after each slider, so 30 sliders add at least 300 ms to a run.
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Represents a method that handles slider conversion.  
        /// </summary>
        private delegate void SliderConversionDelegate(SliderConversionData data, ConversionParameters parameters);

        /// <summary>
        /// Converts a single slider from the list.
        /// </summary>
        private void ConvertSliderOnUIThread(SliderConversionData data, ConversionParameters parameters)
        {
            // Reset to original points first
            data.Slider.sliderCurvePoints.Clear();
            // Mirrors ProcessSlidersImmediate for a single slider: restore snapshot points and
            // degree, recalculate, then convert according to the run's copied settings rather than
            // the live controls.
            data.Slider.sliderCurvePoints.AddRange(data.OriginalPoints);
            int? originalDegree = null;
            if (originalBSplineDegreeMap.TryGetValue(data.Slider, out var savedDegree))
            {
                originalDegree = savedDegree;
            }
            // When the slider has no saved degree, originalDegree stays null and the slider is
            // converted as a perfect curve.
            data.Slider.BSplineDegree = originalDegree;

            // Recalculate length
            data.Slider.UpdateCalculations(true);

            // Only a degree above zero counts as a B-spline; null or zero falls through to the
            // selected mode.
            if (originalDegree.HasValue && originalDegree.Value > 0)
            {
                // B-Spline: always convert to Bezier approximation
                PerfectCurveHelper.ConvertBSplineToBezier(data.Slider, data.OriginalPoints);
            }
            else
            {
                // Perfect curve or other: use selected conversion mode
                if (parameters.BezierMode)
                    ConvertToBezier(data.Slider, data.OriginalPoints);
                else
                    ConvertToLinearApproximation(data.Slider, data.OriginalPoints, parameters.EasyArcMode, parameters.UserNumPoints);

                // Set the final curve type
                data.Slider.CurveType = parameters.FinalCurveType;
                data.Slider.CurveTypeSavable = parameters.FinalCurveType;

                // Clear B-Spline degree when converting perfect curve
                data.Slider.BSplineDegree = null;

                // Update slider calculations
                data.Slider.UpdateCalculations(true);
            }
        }

        /// <summary>
        /// Handle progress changes from the background worker
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the slider count reached, not a percentage, which matches
            // the Maximum set in StartBackgroundConversion.
            progressBar.Value = e.ProgressPercentage;
            lblProgress.Text = e.UserState as string;
        }

        /// <summary>
        /// Handle completion of background worker
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clears the busy flag before re-enabling the controls, so previews and resets work
            // again at once.
            isProcessing = false;
            SetUIEnabled(true);

            if (e.Cancelled)
            {
                lblProgress.Text = "Conversion cancelled.";
                // Revert to original state if cancelled
                RevertAllSliders();
            }
            else if (e.Error != null)
            {
                // Sliders converted before the failure keep their new curves; only cancellation
                // reverts.
                lblProgress.Text = "Conversion failed: " + e.Error.Message;
                MessageBox.Show("Error during conversion: " + e.Error.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // On success the converted sliders stay as they are until OK, Cancel or Reset.
                lblProgress.Text = "Conversion completed.";
                progressBar.Visible = false;
                lblProgress.Visible = false;
                buttonCancelOperation.Visible = false;
            }
        }

        /// <summary>
        /// Check if a perfect curve slider has consecutive duplicate points, which would cause the perfect curve generation to fail.
        /// </summary>
        private bool HasDuplicateConsecutivePoints(List<Vector2> points)
        {
            // Compares each point only with its next neighbour, so (1,1),(2,2),(1,1) passes. Lists
            // of zero or one point return false.
            for (int i = 0; i < points.Count - 1; i++)
            {
                if (points[i] == points[i + 1])
                {
                    return true;
                }
            }
            return false;
        }

        #region Conversion Methods

        /// <summary>
        /// Convert a slider to Bezier curve form.
        /// </summary>
        private void ConvertToBezier(SliderOsu slider, List<Vector2> originalPoints)
        {
            // Reads the first three points, so the list must hold at least three; only
            // perfect-curve sliders arrive here.
            var circleProps = PerfectCurveHelper.CalculateCircleProperties(originalPoints[0], originalPoints[1], originalPoints[2]);
            // A null result leaves the slider's points as they were restored.
            if (circleProps == null)
            {
                // Invalid circle props - leave slider unchanged
                return;
            }

            var arc = circleProps.Value;

            // Find the appropriate preset
            CircleBezierPreset preset = CirclePresets[CirclePresets.Length - 1];
            // Presets are listed by rising MaxAngle, so the first match is the smallest that
            // covers the arc. ThetaRange 1.0 skips 0.499… and takes 1.757…; if none match, the
            // full-turn preset set above is kept.
            foreach (var p in CirclePresets)
            {
                if (p.MaxAngle >= arc.ThetaRange)
                {
                    preset = p;
                    break;
                }
            }

            // Calculate points
            var result = ApproximateCircleWithBezier(arc, preset);

            // Update the slider
            slider.sliderCurvePoints.Clear();
            // The Bezier points are stored unrounded, unlike the linear approximation.
            slider.sliderCurvePoints.AddRange(result);
        }

        /// <summary>
        /// Convert a slider to linear approximation of a circular arc.
        /// </summary>
        private void ConvertToLinearApproximation(SliderOsu slider, List<Vector2> originalPoints, bool easyArcMode, int userNumPoints)
        {
            // Original arc points
            Vector2 aO = originalPoints[0];
            // Expects at least three points; only the first three are read.
            Vector2 bO = originalPoints[1];
            Vector2 cO = originalPoints[2];

            List<Vector2> result;

            // Easy-arc mode lets PerfectCurveHelper choose how many points to use; otherwise the
            // user's 4–50 count is passed on.
            if (easyArcMode)
            {
                result = PerfectCurveHelper.CircularArcAutoPointCount(aO, bO, cO);
            }
            else
            {
                result = PerfectCurveHelper.CircularArcToPiecewiseLinear(aO, bO, cO, userNumPoints);
            }

            // Round points to whole numbers
            slider.sliderCurvePoints.Clear();
            foreach (var point in result)
            {
                // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
                float x = (float)Math.Round(point.X);
                float y = (float)Math.Round(point.Y);
                slider.sliderCurvePoints.Add(new Vector2(x, y));
            }
        }

        /// <summary>
        /// Approximate a circular arc using Bezier curves.
        /// </summary>
        private List<Vector2> ApproximateCircleWithBezier(CircleArcData arc, CircleBezierPreset preset)
        {
            // Works on a copy of the preset's points, so the shared static preset is never
            // changed. Fits the preset curve to the arc length on the unit circle, then scales,
            // mirrors, rotates and moves it onto the real arc.
            var points = new List<Vector2>(preset.Points);
            double maxAngle = preset.MaxAngle;
            int pointOffset = points.Count - 1;
            // A ratio below 1 means the preset sweeps further than the arc; ThetaRange 1.0 against
            // 1.757… gives about 0.569.
            double angleRatio = arc.ThetaRange / maxAngle;

            // Fine-tune the bezier control points
            const int max_iterations = 1000000;
            // The loop stops once the ratio is within 1e-6 of 1, or after a million passes if it
            // never gets there.
            const double tolerance = 1e-6;
            int iterations = 0;

            // Each pass trims the curve to the part before parameter angleRatio, then measures the
            // new end angle. It repeats because parameter and angle are not proportional, so a
            // single cut lands near but not on ThetaRange.
            for (;
                 Math.Abs(angleRatio - 1) > tolerance && iterations < max_iterations;
                 ++iterations)
            {
                for (int i = 0; i < pointOffset; ++i)
                {
                    for (int j = pointOffset; j > i; --j)
                    {
                        // In-place de Casteljau step. When all levels are done, point k holds the
                        // k-th control point of the sub-curve from 0 to angleRatio, with point 0
                        // unchanged.
                        points[j] = points[j] * (float)angleRatio + points[j - 1] * (float)(1 - angleRatio);
                    }
                }

                var lastPoint = points[points.Count - 1];
                // Measures the end angle the same way as the preset constructor, mapped to [0,
                // 2π), so it compares directly with ThetaRange.
                maxAngle = Math.Atan2(lastPoint.Y, lastPoint.X);
                if (maxAngle < 0) maxAngle += 2 * Math.PI;

                angleRatio = arc.ThetaRange / maxAngle;
            }

            // Precompute rotation values once - avoid inside loop
            double cosStart = Math.Cos(arc.ThetaStart);
            double sinStart = Math.Sin(arc.ThetaStart);

            // Transform points
            for (int i = 0; i < points.Count; ++i)
            {
                // Scales the unit-radius curve by the arc radius; for radius 100, (1,0) becomes
                // (100,0).
                Vector2 point = points[i] * (float)arc.Radius;
                // A negative Direction mirrors the curve across the X axis, so it runs clockwise
                // before the rotation.
                if (arc.Direction < 0) point = new Vector2(point.X, -point.Y);

                // Rotates by ThetaStart and moves to the centre. With ThetaStart 0 and centre
                // (256,192), (100,0) becomes (356,192).
                points[i] = new Vector2(
                    (float)(point.X * cosStart - point.Y * sinStart + arc.Centre.X),
                    (float)(point.X * sinStart + point.Y * cosStart + arc.Centre.Y));
            }

            return points;
        }

        /// <summary>
        /// Updates the number of points based on user input.
        /// </summary>
        private void UpdateNumPoints()
        {
            // Accepted text is clamped to 4–50 and pushed to the track bar and config: "3" becomes
            // 4 and "70" becomes 50. Text that does not parse is replaced with the last good
            // count.
            if (int.TryParse(txtPoints.Text, out int points))
            {
                // The clamp also keeps trackPoints.Value inside the bar's range, so its setter
                // cannot throw.
                points = Math.Max(4, Math.Min(50, points));
                lastNumPoints = points;
                trackPoints.Value = points;
                ConfigManager.sPerfectCurveConverterUserPoints = points;
            }
            else
            {
                // Rewriting Text raises TextChanged again, which now parses and sets the same
                // count.
                txtPoints.Text = ((int)lastNumPoints).ToString();
            }
        }

        /// <summary>
        /// Updates the curve type based on user selection.
        /// </summary>
        private void UpdateCurveType()
        {
            // This is only used for User Controlled mode
            if (radCurveCatmull.Checked) chosenCurveType = CurveTypes.Catmull;
            else if (radCurveBezier.Checked) chosenCurveType = CurveTypes.Bezier;
            else if (radCurveLinear.Checked) chosenCurveType = CurveTypes.Linear;
            else chosenCurveType = CurveTypes.Catmull;

            // Apply immediately
            PreviewChanges();

            // Save preference
            int pref = chosenCurveType switch
            {
                CurveTypes.Catmull => 0,
                CurveTypes.Bezier => 1,
                CurveTypes.Linear => 2,
                _ => 0
            };
            // Saved after the preview. A radio switch raises CheckedChanged for both the cleared
            // and the newly checked radio, so this can run twice with the same result.
            ConfigManager.sPerfectCurveConverterUserCurvePreference = pref;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// During a run this only asks the worker to stop and the dialog stays open; the completion
        /// handler then reverts the sliders.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (isProcessing && backgroundWorker.IsBusy)
            {
                backgroundWorker.CancelAsync();
                // The worker will handle reverting on cancellation
            }
            else
            {
                // Reverts before closing. closeConfirmed is still false, so OnFormClosing reverts
                // a second time, which restores the same snapshot.
                RevertAllSliders();
                Close();
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Reset puts the snapshot back but keeps the dialog open, so another preview can
            // follow.
            if (isProcessing) return; // Don't interrupt processing

            // Restore all sliders to their original state
            RevertAllSliders();
        }

        /// <summary>
        /// Restores all sliders to their original curve points and type.
        /// </summary>
        private void RevertAllSliders()
        {
            // Restores points, curve type and degree for every captured slider, converted or not,
            // then recalculates each one.
            foreach (var slider in selectedSliders)
            {
                // Restore original points
                if (originalPointsMap.TryGetValue(slider, out var originalPoints))
                {
                    slider.sliderCurvePoints.Clear();
                    slider.sliderCurvePoints.AddRange(originalPoints);
                }

                // Restore original curve type
                if (originalCurveTypeMap.TryGetValue(slider, out var originalCurveType))
                {
                    slider.CurveType = originalCurveType;
                    slider.CurveTypeSavable = originalCurveType;
                }

                // Restore original B-Spline degree
                if (originalBSplineDegreeMap.TryGetValue(slider, out var originalDegree))
                {
                    slider.BSplineDegree = originalDegree;
                }

                // Recalculating after the restore keeps each slider's derived data in line with
                // its original points.
                slider.UpdateCalculations(true);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK is refused during a run, because closing now would leave some sliders converted
            // and others not.
            if (isProcessing)
            {
                MessageBox.Show("Please wait for the current operation to complete or cancel it.",
                    "Operation in Progress", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Save configuration
            ConfigManager.sPerfectCurveConverterUserPoints = (int)lastNumPoints;

            // Saves the arc mode as 0 for radEasyArc, 1 for radUserArc and 2 for
            // radMappingToolsBezierConverter, the same codes OnShown reads.
            if (radEasyArc.Checked)
                ConfigManager.sPerfectCurveConverterTypePreference = 0;
            else if (radUserArc.Checked)
                ConfigManager.sPerfectCurveConverterTypePreference = 1;
            else
                ConfigManager.sPerfectCurveConverterTypePreference = 2;

            if (radCurveCatmull.Checked)
                ConfigManager.sPerfectCurveConverterUserCurvePreference = 0;
            else if (radCurveBezier.Checked)
                ConfigManager.sPerfectCurveConverterUserCurvePreference = 1;
            else if (radCurveLinear.Checked)
                ConfigManager.sPerfectCurveConverterUserCurvePreference = 2;

            // Re-apply the preview unless it would start a large background conversion
            var validSliders = GetValidSliders();
            // Uses the same twenty-slider threshold as PreviewChanges, so a large Bezier run is
            // never started while the dialog closes.
            bool isLargeConversion = radMappingToolsBezierConverter.Checked && validSliders.Count > 20;

            // In the large case, the sliders keep whatever the last preview produced.
            if (!isLargeConversion) PreviewChanges();

            // Show a notification about the conversion
            int slidersConverted = CountConvertedSliders();
            // Marks the beatmap as changed, so the edit is saved with it.
            Editor.Instance.Dirty = true;
            // Must be set before Close, which calls OnFormClosing, or the conversion would be
            // reverted.
            closeConfirmed = true;

            // A slider counts only if it differs from its snapshot, so zero is reported when
            // nothing changed.
            if (slidersConverted > 0)
            {
                NotificationManager.ShowMessageMassive(
                    $"{slidersConverted} slider{(slidersConverted > 1 ? "s" : "")} converted!",
                    2000, NotificationManager.NotificationType.Info);
            }
            else
            {
                NotificationManager.ShowMessageMassive(
                    "No sliders were converted.",
                    2000, NotificationManager.NotificationType.Info);
            }

            Close();
        }

        /// <summary>
        /// Gets a list of sliders that are valid for conversion (3 points or B-spline)
        /// </summary>
        private List<SliderConversionData> GetValidSliders()
        {
            // Same filter as PreviewChanges: three-point perfect curves without consecutive
            // duplicates, or a positive B-spline degree. Sliders missing from the snapshot maps
            // are skipped.
            var validSliders = new List<SliderConversionData>();

            foreach (var slider in selectedSliders)
            {
                if (!originalPointsMap.TryGetValue(slider, out var originalPoints) ||
                    !originalCurveTypeMap.TryGetValue(slider, out var originalCurveType))
                    continue;

                // Checks the curve type captured at open time, not the slider's current type, so
                // already converted sliders still qualify.
                bool isPerfectCurveSlider = originalPoints.Count == 3 && originalCurveType == CurveTypes.PerfectCurve;
                bool isBSpline = originalBSplineDegreeMap.TryGetValue(slider, out var degree) && degree.HasValue && degree.Value > 0;

                if (isPerfectCurveSlider || isBSpline)
                {
                    // Consecutive duplicates exclude a perfect-curve slider; B-splines are never
                    // checked for them.
                    if (!isPerfectCurveSlider || !HasDuplicateConsecutivePoints(originalPoints))
                    {
                        validSliders.Add(new SliderConversionData
                        {
                            Slider = slider,
                            OriginalPoints = originalPoints
                        });
                    }
                }
            }

            return validSliders;
        }

        /// <summary>
        /// Counts the number of sliders that were converted (have 3 points or are B-splines)
        /// </summary>
        private int CountConvertedSliders()
        {
            // Counts valid sliders whose points, curve type or B-spline degree differ from the
            // snapshot.
            int count = 0;
            foreach (var data in GetValidSliders())
            {
                var slider = data.Slider;
                // SequenceEqual compares point by point in order, so the same points with one
                // rounded to a new value count as converted.
                bool isConverted = !slider.sliderCurvePoints.SequenceEqual(data.OriginalPoints) ||
                                 (originalCurveTypeMap.TryGetValue(slider, out var originalCurveType) &&
                                  slider.CurveType != originalCurveType) ||
                                 (originalBSplineDegreeMap.TryGetValue(slider, out var degree) &&
                                  slider.BSplineDegree != degree);

                if (isConverted)
                {
                    count++;
                }
            }
            return count;
        }

        private void radArcMode_CheckedChanged(object sender, EventArgs e)
        {
            if (isProcessing) return; // Don't interrupt processing

            // Called for every arc-mode radio change, including the ones made in
            // InitializeComponent and OnShown.
            bool isEasyMode = radEasyArc.Checked;
            bool isBezierMode = radMappingToolsBezierConverter.Checked;

            // Point controls appear only in the user-controlled mode; the other two choose their
            // own point count.
            bool showManualControls = !isEasyMode && !isBezierMode;

            trackPoints.Visible = showManualControls;
            trackPoints.Enabled = showManualControls;
            txtPoints.Visible = showManualControls;
            txtPoints.Enabled = showManualControls;
            lblPoints1.Visible = showManualControls;
            lblPoints2.Visible = showManualControls;

            // Curve Type group only needed for User Controlled mode
            groupCurveType.Enabled = !isEasyMode && !isBezierMode;

            // Live preview
            if (firstLoadComplete)
            {
                // Only runs after OnShown, so no preview starts before the snapshot exists.
                PreviewChanges();
            }
        }

        private void trackPoints_Scroll(object sender, EventArgs e)
        {
            if (isProcessing) return; // Don't interrupt processing

            // Setting Text raises txtPoints_TextChanged, which also runs UpdateNumPoints.
            txtPoints.Text = trackPoints.Value.ToString();
            // Calling it again here is harmless, because the track bar value is already inside
            // 4–50.
            UpdateNumPoints();

            // Apply changes immediately
            PreviewChanges();
        }

        private void txtPoints_TextChanged(object sender, EventArgs e)
        {
            if (isProcessing) return; // Don't interrupt processing

            // Typing only updates the count; the curves change on the next preview, scroll or mode
            // change.
            UpdateNumPoints();
        }

        private void radCurve_CheckedChanged(object sender, EventArgs e)
        {
            if (isProcessing) return; // Don't interrupt processing

            // Only attached by AttachEventHandlers, so it never runs before the snapshot exists.
            UpdateCurveType();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            if (isProcessing) return; // Don't interrupt processing

            // Re-applies the current settings, starting from the snapshot again.
            PreviewChanges();
        }

        private void btnCancelOperation_Click(object sender, EventArgs e)
        {
            // The button is disabled after the first click, so the cancel request is sent once;
            // reverting happens in RunWorkerCompleted.
            if (backgroundWorker.IsBusy)
            {
                backgroundWorker.CancelAsync();
                lblProgress.Text = "Cancelling...";
                // Disabled until StartBackgroundConversion enables it again for the next run.
                buttonCancelOperation.Enabled = false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // When a run is active, closing asks first. Otherwise any close without OK, including
            // the title-bar close, reverts the sliders.
            if (isProcessing && backgroundWorker.IsBusy)
            {
                if (MessageBox.Show("Conversion is in progress. Do you want to cancel and close?",
                    "Operation in Progress", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The worker stops at its next per-slider check, and RunWorkerCompleted then
                    // reverts the sliders.
                    backgroundWorker.CancelAsync();
                    // Give it a moment to clean up
                    for (int i = 0; i < 100 && backgroundWorker.IsBusy; i++)
                    {
                        // Keeps the UI thread processing messages for up to about one second (100
                        // × 10 ms). The worker's pending Invoke and its completion event need the
                        // UI thread to finish.
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(10);
                    }
                }
                else
                {
                    // Answering No cancels the close and the run continues.
                    e.Cancel = true;
                }
            }
            else if (!closeConfirmed)
            {
                // Covers closing by any route other than OK, restoring every captured slider.
                RevertAllSliders();
            }

            // The base call runs last, after any revert and after e.Cancel is decided.
            base.OnFormClosing(e);
        }

        #endregion

        #region Form Layout and Components

        /// <summary>
        /// Creates and places all controls for a 400×300 fixed dialog scaled from 96 DPI. Checking
        /// radEasyArc here raises radArcMode_CheckedChanged, which sets up the point controls'
        /// visibility but skips the preview because firstLoadComplete is false.
        /// </summary>
        private void InitializeComponent()
        {
            // --- Controls ---
            this.radEasyArc = new RadioButton();
            this.radUserArc = new RadioButton();
            this.radMappingToolsBezierConverter = new RadioButton();
            this.trackPoints = new TrackBar();
            this.txtPoints = new TextBox();
            this.lblPoints1 = new Label();
            this.lblPoints2 = new Label();
            this.groupArcMode = new GroupBox();
            this.groupCurveType = new GroupBox();
            this.radCurveCatmull = new RadioButton();
            this.radCurveBezier = new RadioButton();
            this.radCurveLinear = new RadioButton();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.buttonReset = new Button();
            this.buttonPreview = new Button();

            // --- Progress Controls ---
            this.progressBar = new ProgressBar();
            this.lblProgress = new Label();
            this.buttonCancelOperation = new Button();

            this.SuspendLayout();

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(400, 300);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Slider Curve Converter";

            // groupArcMode
            this.groupArcMode.Text = "Conversion Mode";
            this.groupArcMode.Location = new Point(12, 12);
            this.groupArcMode.Size = new Size(250, 100);
            this.groupArcMode.TabStop = false;

            // radMappingToolsBezierConverter
            this.radMappingToolsBezierConverter.Text = "Easy Arc Converter (Recommended)";
            this.radMappingToolsBezierConverter.Size = new Size(225, 20);
            this.radMappingToolsBezierConverter.Location = new Point(10, 20);
            this.radMappingToolsBezierConverter.CheckedChanged += new EventHandler(this.radArcMode_CheckedChanged);

            // radUserArc
            this.radUserArc.Text = "User Controlled";
            this.radUserArc.Size = new Size(225, 20);
            this.radUserArc.Location = new Point(10, 45);
            this.radUserArc.CheckedChanged += new EventHandler(this.radArcMode_CheckedChanged);

            // radEasyArc
            this.radEasyArc.Text = "Old Converter Algorithm";
            this.radEasyArc.Size = new Size(225, 20);
            this.radEasyArc.Location = new Point(10, 70);
            this.radEasyArc.CheckedChanged += new EventHandler(this.radArcMode_CheckedChanged);
            this.radEasyArc.Checked = true; // Default to Easy Arc Mode like old converter

            this.groupArcMode.Controls.Add(this.radEasyArc);
            this.groupArcMode.Controls.Add(this.radUserArc);
            this.groupArcMode.Controls.Add(this.radMappingToolsBezierConverter);

            // groupCurveType
            this.groupCurveType.Text = "Curve Type";
            this.groupCurveType.Location = new Point(275, 12);
            this.groupCurveType.Size = new Size(100, 100);
            this.groupCurveType.TabStop = false;

            this.radCurveCatmull.Text = "Catmull";
            this.radCurveCatmull.Size = new Size(75, 20);
            this.radCurveCatmull.Location = new Point(10, 20);
            this.radCurveCatmull.Checked = true;

            this.radCurveLinear.Text = "Linear";
            this.radCurveLinear.Size = new Size(75, 20);
            this.radCurveLinear.Location = new Point(10, 45);

            this.radCurveBezier.Text = "Bezier";
            this.radCurveBezier.Size = new Size(75, 20);
            this.radCurveBezier.Location = new Point(10, 70);

            this.groupCurveType.Controls.Add(this.radCurveCatmull);
            this.groupCurveType.Controls.Add(this.radCurveBezier);
            this.groupCurveType.Controls.Add(this.radCurveLinear);

            // lblPoints1
            this.lblPoints1.Text = "Number of Points:";
            this.lblPoints1.AutoSize = true;
            this.lblPoints1.Location = new Point(12, 130);

            // txtPoints
            this.txtPoints.Location = new Point(120, 129);
            this.txtPoints.Size = new Size(40, 23);
            this.txtPoints.Text = "14";
            this.txtPoints.TextChanged += new EventHandler(this.txtPoints_TextChanged);

            // lblPoints2
            this.lblPoints2.Text = "(4 - 50)";
            this.lblPoints2.AutoSize = true;
            this.lblPoints2.Location = new Point(170, 130);

            // trackPoints
            this.trackPoints.Location = new Point(8, 155);
            this.trackPoints.Size = new Size(378, 45);
            this.trackPoints.Minimum = 4;
            this.trackPoints.Maximum = 50;
            this.trackPoints.Value = 14;
            this.trackPoints.TickFrequency = 10;
            this.trackPoints.Scroll += new EventHandler(this.trackPoints_Scroll);

            // --- Progress Controls ---
            // progressBar
            this.progressBar.Location = new Point(12, 160);
            this.progressBar.Size = new Size(280, 23);
            this.progressBar.Visible = false;

            // lblProgress
            this.lblProgress.Text = "Processing...";
            this.lblProgress.Location = new Point(12, 140);
            this.lblProgress.Size = new Size(280, 20);
            this.lblProgress.Visible = false;

            // buttonCancelOperation
            this.buttonCancelOperation.Text = "Cancel";
            this.buttonCancelOperation.Location = new Point(300, 160);
            this.buttonCancelOperation.Size = new Size(85, 23);
            this.buttonCancelOperation.Visible = false;
            this.buttonCancelOperation.Click += new EventHandler(this.btnCancelOperation_Click);

            // buttonPreview
            this.buttonPreview.Text = "Preview";
            this.buttonPreview.Location = new Point(150, 200);
            this.buttonPreview.Size = new Size(100, 34);
            this.buttonPreview.Click += new EventHandler(this.btnPreview_Click);

            // buttonOK
            this.buttonOK.Text = "OK";
            this.buttonOK.Location = new Point(14, 255);
            this.buttonOK.Size = new Size(120, 34);
            this.buttonOK.Click += new EventHandler(this.btnOK_Click);

            // buttonCancel
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Location = new Point(140, 255);
            this.buttonCancel.Size = new Size(120, 34);
            this.buttonCancel.Click += new EventHandler(this.btnCancel_Click);

            // buttonReset
            this.buttonReset.Text = "Reset";
            this.buttonReset.Location = new Point(266, 255);
            this.buttonReset.Size = new Size(120, 34);
            this.buttonReset.Click += new EventHandler(this.btnReset_Click);

            // --- Add all controls to the form ---
            this.Controls.Add(this.groupArcMode);
            this.Controls.Add(this.groupCurveType);
            this.Controls.Add(this.lblPoints1);
            this.Controls.Add(this.txtPoints);
            this.Controls.Add(this.lblPoints2);
            this.Controls.Add(this.trackPoints);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.buttonCancelOperation);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonPreview);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
