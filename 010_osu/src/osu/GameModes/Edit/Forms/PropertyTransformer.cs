/*
 * Lets the user scale and shift the BPM, slider velocity and volume of a set of selected control
 * points. Each row is a PropertyComponent whose two expression boxes are parsed into Multiplier
 * and Additive. Every text change re-runs that row's preview delegate and asks the form to
 * re-check whether OK may be pressed. On OK, if any row differs from x1 +0, an undo step is pushed
 * and each enabled row's apply delegate rewrites the points in place. The active timing point and
 * sliders are then refreshed before the dialog closes.
 */
using osu.Audio;
using osu.Graphics;
using osu.Helpers;
using osu_common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace osu.GameModes.Edit.Forms
{ 
    public class PropertyTransformer : pForm
    {
        Editor editor;
        List<ControlPoint> selectedPoints;
        PropertyComponent[] propertyComponents;
        System.ComponentModel.IContainer components = null;
        Button btnCancel;
        Button btnOk;
        /// <summary>
        /// Set only at the end of InitializeComponent, so the validity checks fired while the rows
        /// are still being built are ignored.
        /// </summary>
        bool initDone;

        /// <summary>
        /// The apply delegate rewrites the points; the preview delegate only writes the row's
        /// preview label.
        /// </summary>
        delegate void ApplyProperty(PropertyComponent pc);
        delegate void PreviewProperty(PropertyComponent pc);

        /// <summary>
        /// selectedPoints must be stored before InitializeComponent, because the BPM row's enabled
        /// state is computed from it there.
        /// </summary>
        internal PropertyTransformer(Editor editor, List<ControlPoint> selectedPoints)
        {
            this.editor = editor;
            this.selectedPoints = selectedPoints;
            InitializeComponent();
        }
        /// <summary>
        /// Disabled rows never change their values, so only a row the user edited can make this
        /// true.
        /// </summary>
        bool HasChanges()
        {
            foreach (var pc in propertyComponents)
            {
                if ((pc.Multiplier != 1.0) || (pc.Additive != 0.0))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// With nothing changed the dialog closes without pushing an empty undo step.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!HasChanges())
            {
                Close();
                return;
            }

            // Pushed before any point is mutated so the undo step holds the old values.
            editor.UndoPush();

            // apply changes
            foreach (var pc in propertyComponents)
            {
                if (pc.Enabled)
                    pc.OnConfirm();
            }
            // update timing point
            AudioEngine.UpdateActiveTimingPoint(true);
            editor.RecalculateSliders();
            editor.Dirty = true;
            Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// A disabled row never sets its valid flags, so without the Enabled filter OK would stay
        /// off whenever the BPM row is disabled.
        /// </summary>
        protected void CheckValidity()
        {
            if (!initDone)
                return;
            btnOk.Enabled = propertyComponents.Where((pc) => pc.Enabled).All((pc) => pc.Valid);
        }
        /// <summary>
        /// Builds the buttons and three rows at y 11, 72 and 133. BPM works on timing points as
        /// 60000/beatLength, so 500 gives 120, and x1.5 writes back 333.33. Slider velocity works
        /// on inherited points as -100/beatLength, so -50 gives x2. It also adds an inherited clone
        /// after each selected timing point that is not followed by a point at the same
        /// whole-number offset, with velocity Multiplier+Additive. Volume is rounded and clamped to
        /// 5..100, so 80 at x1.5 becomes 100. A preview shows a single value when min and max are
        /// within 0.1.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnOk = new Button();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(174, 202);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(74, 34);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            btnOk.Location = new System.Drawing.Point(12, 202);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(154, 34);
            btnOk.TabIndex = 1;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);

            propertyComponents = new PropertyComponent[]
            {
                new PropertyComponent(this, "BPM:", 11,
                    selectedPoints.Any((x) => x.timingChange && OsuMathHelper.IsFinite(x.beatLength)),
                    (property) =>
                    {
                        foreach (var point in selectedPoints)
                        {
                            if (point.timingChange && OsuMathHelper.IsFinite(point.beatLength))
                            {
                                double bpm = 60000.0 / point.beatLength;
                                bpm = bpm * property.Multiplier + property.Additive;
                                if (bpm > 0.0)
                                    point.beatLength = 60000.0 / bpm;
                            }
                        }
                    },
                    (property) =>
                    {
                        double? min = null;
                        double? max = null;
                        foreach (var point in selectedPoints)
                        {
                            if (point.timingChange && OsuMathHelper.IsFinite(point.beatLength))
                            {
                                double bpm = 60000.0 / point.beatLength * property.Multiplier + property.Additive;
                                if (!min.HasValue || bpm < min.Value)
                                    min = bpm;
                                if (!max.HasValue || bpm > max.Value)
                                    max = bpm;
                            }
                        }
                        if (min.HasValue && max.HasValue)
                        {
                            property.lblPreview.Text = Math.Abs(min.Value - max.Value) < 0.1
                                ? min.Value.ToString("0.##")
                                : string.Format("{0:0.##} ~ {1:0.##}", min.Value, max.Value);
                            return;
                        }
                        property.lblPreview.Text = "";
                    }),
                new PropertyComponent(this, "Slider Velocity:", 72, true,
                    (property) =>
                    {
                        foreach (var point in selectedPoints)
                        {
                            if (!point.timingChange && OsuMathHelper.IsFinite(point.beatLength))
                            {
                                double velocity = -100.0 / point.beatLength;
                                velocity = velocity * property.Multiplier + property.Additive;
                                if (velocity > 0.0)
                                    point.beatLength = -100.0 / velocity;
                            }
                        }

                        if (selectedPoints.Any((x) => x.timingChange))
                        {
                            bool added = false;
                            foreach (var point in selectedPoints)
                            {
                                if (!point.timingChange)
                                    continue;
                                int index = AudioEngine.ControlPoints.IndexOf(point);
                                if (index < 0)
                                    continue;
                                if (index == AudioEngine.ControlPoints.Count - 1 || (int)AudioEngine.ControlPoints[index + 1].offset != (int)point.offset)
                                {
                                    ControlPoint inherited = point.Clone();
                                    inherited.timingChange = false;
                                    inherited.beatLength = -100.0 / (property.Multiplier + property.Additive);
                                    AudioEngine.ControlPoints.Insert(index + 1, inherited);
                                    added = true;
                                }
                            }
                            if (added)
                            {
                                AudioEngine.UpdateActiveTimingPoint(true);
                                editor.Dirty = true;
                            }
                        }
                    },
                    (property) =>
                    {
                        double? min = null;
                        double? max = null;
                        foreach (var point in selectedPoints)
                        {
                            if (!point.timingChange && OsuMathHelper.IsFinite(point.beatLength))
                            {
                                double velocity = -100.0 / point.beatLength * property.Multiplier + property.Additive;
                                if (!min.HasValue || velocity < min.Value)
                                    min = velocity;
                                if (!max.HasValue || velocity > max.Value)
                                    max = velocity;
                            }
                        }
                        if (min.HasValue && max.HasValue)
                        {
                            property.lblPreview.Text = Math.Abs(min.Value - max.Value) < 0.1
                                ? string.Format("x{0:0.##}", min.Value)
                                : string.Format("x{0:0.##} ~ {1:0.##}", min.Value, max.Value);
                            return;
                        }
                        property.lblPreview.Text = "";
                    }),
                new PropertyComponent(this, "Volume:", 133, true,
                    (property) =>
                    {
                        foreach (var point in selectedPoints)
                            point.volume = OsuMathHelper.Clamp((int)Math.Round(point.volume * property.Multiplier + property.Additive), 5, 100);
                    },
                    (property) =>
                    {
                        int? min = null;
                        int? max = null;
                        foreach (var point in selectedPoints)
                        {
                            int volume = OsuMathHelper.Clamp((int)Math.Round(point.volume * property.Multiplier + property.Additive), 5, 100);
                            if (!min.HasValue || volume < min.Value)
                                min = volume;
                            if (!max.HasValue || volume > max.Value)
                                max = volume;
                        }
                        if (min.HasValue && max.HasValue)
                        {
                            property.lblPreview.Text = min.Value == max.Value
                                ? string.Format("{0}%", min.Value)
                                : string.Format("{0:0.##} ~ {1:0.##}%", min.Value, max.Value);
                            return;
                        }
                        property.lblPreview.Text = "";
                    })
            };
            // 
            // PropertyTransformer
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(260, 248);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PropertyTransformer";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Property Transformer";
            ResumeLayout(false);
            PerformLayout();
            initDone = true;
        }
        /// <summary>
        /// One row of the dialog: a caption, a multiplier box, an additive box and a preview label,
        /// all placed relative to the row's y.
        /// </summary>
        class PropertyComponent
        {
            public bool Enabled;
            public double Multiplier = 1;
            public double Additive = 0;

            public Label lblLabel;
            public Label lblMultiplier;
            public ExpressionTextBox tbMultiplier;
            public Label lblAdditive;
            public Label lblPreview;
            public ExpressionTextBox tbAdditive;
            ApplyProperty applyFunc;
            PreviewProperty previewFunc;

            bool enabled;
            bool multiplierValid = false;
            bool additiveValid = false;
            /// <summary>
            /// True only after both boxes have parsed, which for an enabled row first happens
            /// during construction.
            /// </summary>
            public bool Valid { get { return multiplierValid && additiveValid; } }
            public PropertyComponent(PropertyTransformer form, string label, int y, bool enabled, ApplyProperty applyFunc, PreviewProperty previewFunc)
            {
                Enabled = enabled;
                this.applyFunc = applyFunc;

                lblLabel = new Label();
                // 
                // lblLabel
                // 
                lblLabel.AutoSize = true;
                lblLabel.Location = new System.Drawing.Point(22, y);
                lblLabel.Name = "lblLabel";
                lblLabel.Size = new System.Drawing.Size(162, 14);
                lblLabel.TabIndex = 5;
                lblLabel.Text = label;

                lblMultiplier = new Label();
                // 
                // lblMultiplier
                // 
                lblMultiplier.AutoSize = true;
                lblMultiplier.Location = new System.Drawing.Point(22, y + 21);
                lblMultiplier.Name = "lblMultiplier";
                lblMultiplier.Size = new System.Drawing.Size(13, 14);
                lblMultiplier.TabIndex = 7;
                lblMultiplier.Text = "x";

                tbMultiplier = new ExpressionTextBox();
                // 
                // tbMultiplier
                // 
                tbMultiplier.Location = new System.Drawing.Point(38, y + 20);
                tbMultiplier.Name = "tbMultiplier";
                tbMultiplier.Size = new System.Drawing.Size(48, 20);
                tbMultiplier.TabIndex = 0;
                // The handler is attached before the default text is set, so that assignment runs
                // it once.
                if (Enabled)
                { 
                    tbMultiplier.TextChanged += (_, _) =>
                    {
                        if (tbMultiplier.GetResult(out double res))
                        {
                            this.Multiplier = res;
                            multiplierValid = true;
                        }
                        else
                        {
                            multiplierValid = false;
                        }
                        if (Valid)
                            previewFunc(this);
                        // This also runs during construction, before the form's row array exists,
                        // which is why CheckValidity waits for initDone.
                        form.CheckValidity();
                        return;
                    };
                }
                else
                {
                    // Disabled boxes keep their default values and false valid flags.
                    tbMultiplier.Enabled = false;
                }
                // Fires the handler above: the multiplier becomes valid, but no preview yet
                // because the additive is still invalid.
                tbMultiplier.Text = "1";
                // 
                // lblAdditive
                // 
                lblAdditive = new Label();
                lblAdditive.AutoSize = true;
                lblAdditive.Location = new System.Drawing.Point(89, y + 21);
                lblAdditive.Name = "lblAdditive";
                lblAdditive.Size = new System.Drawing.Size(13, 14);
                lblAdditive.TabIndex = 7;
                lblAdditive.Text = "+";

                lblPreview = new Label();
                // 
                // lblPreview
                // 
                lblPreview.Location = new System.Drawing.Point(140, y + 21);
                lblPreview.Name = "lblPreview";
                lblPreview.Size = new System.Drawing.Size(107, 14);
                lblPreview.TabIndex = 5;
                lblPreview.Text = "";
                lblPreview.TextAlign = System.Drawing.ContentAlignment.TopRight;

                tbAdditive = new ExpressionTextBox();
                // 
                // tbAdditive
                // 
                tbAdditive.Location = new System.Drawing.Point(106, y + 20);
                tbAdditive.Name = "tbAdditive";
                tbAdditive.Size = new System.Drawing.Size(48, 20);
                tbAdditive.TabIndex = 0;
                if (Enabled)
                {
                    tbAdditive.TextChanged += (_, _) =>
                    {
                        if (tbAdditive.GetResult(out double res))
                        {
                            this.Additive = res;
                            additiveValid = true;
                        }
                        else
                        {
                            additiveValid = false;
                        }
                        if (Valid)
                            previewFunc(this);
                        form.CheckValidity();
                        return;
                    };
                }
                else
                {
                    tbAdditive.Enabled = false;
                }
                // Now both values are valid, so the handler draws the initial x1 +0 preview.
                tbAdditive.Text = "0";

                form.Controls.Add(lblLabel);
                form.Controls.Add(lblMultiplier);
                form.Controls.Add(tbMultiplier);
                form.Controls.Add(lblAdditive);
                form.Controls.Add(tbAdditive);
                form.Controls.Add(lblPreview);
            }
            /// <summary>
            /// An untouched row is skipped even when another row changed, so volumes below 5 are
            /// not clamped up and no inherited points are added for it.
            /// </summary>
            public void OnConfirm()
            {
                if ((Multiplier != 1.0) || (Additive != 0.0))
                    applyFunc(this);
            }
        }
    }
}
