/*
 * Editor dialog that writes the whistle/clap pattern of the selected hit objects into control
 * points as custom sample sets, Kat where a whistle or clap sounds and Drum where plain hits
 * follow one. The constructor builds the controls and colours them, OnShown pushes an undo step,
 * and Cancel undoes back to it. OK turns every circle and every slider node into a timed sound
 * event, sorts and groups them by exact time, and passes each group that needs a change to
 * EnsureTaikoPointAt. That method edits or adds entries in the shared AudioEngine.ControlPoints
 * list in place, choosing between editing only existing inherited points and creating new ones
 * from the radio buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using osu.Configuration;
using osu.Constants;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Notifications;
using osu_common.Helpers;
using osu.Audio;

namespace osu.GameModes.Edit.Forms
{
    internal class HitsoundToTimingPoint : pForm
    {
        private RadioButton radTargetNew;
        private RadioButton radTargetExisting;
        private GroupBox groupTarget;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// InitializeComponent must run first, because the colouring step reads the controls it
        /// creates.
        /// </summary>
        public HitsoundToTimingPoint()
        {
            InitializeComponent();
            ApplyDarkModeIfNeeded();
        }

        private void ApplyDarkModeIfNeeded()
        {
            // Every colour is picked from the single ConfigManager.sFormDarkMode flag, so light
            // and dark mode each get a fixed palette.
            this.BackColor = ConfigManager.sFormDarkMode ? General.darkModeBackground : SystemColors.ControlLightLight;
            foreach (Control control in new Control[] { radTargetNew, radTargetExisting, groupTarget })
                control.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonOK.BackColor = ConfigManager.sFormDarkMode ? Color.DarkGreen : Color.White;
            buttonCancel.BackColor = ConfigManager.sFormDarkMode ? Color.DarkRed : Color.White;
            buttonOK.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
            buttonCancel.ForeColor = ConfigManager.sFormDarkMode ? Color.White : Color.Black;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The undo step is pushed when the dialog appears, so Cancel can roll back to the
            // state from before the dialog opened.
            Editor.Instance.UndoPush();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Editor.Instance.Undo();
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<HitObject> selection = Editor.Instance.Compose.selectedObjects;
            if (selection == null || selection.Count == 0)
            {
                NotificationManager.ShowMessageMassive("No objects selected.", 2000, NotificationManager.NotificationType.Info);
                this.Close();
                return;
            }

            // The editor is marked dirty even when nothing changed; the count only chooses which
            // message is shown.
            int changed = ApplyToSelection(selection);
            Editor.Instance.Dirty = true;

            if (changed > 0)
                NotificationManager.ShowMessageMassive($"{changed} timing point{(changed > 1 ? "s" : "")} added/updated!",
                    2000, NotificationManager.NotificationType.Info);
            else
                NotificationManager.ShowMessageMassive("Nothing to change (already correct / no matching hitsounds).",
                    2000, NotificationManager.NotificationType.Info);

            this.Close();
        }
        /// <summary>
        /// Whistle or clap in the flags makes a kat sound; any other mix, including none, is
        /// treated as a drum (don) sound.
        /// </summary>
        private bool IsKatSound(HitObjectSoundType sound)
        {
            return (sound & (HitObjectSoundType.Whistle | HitObjectSoundType.Clap)) != 0;
        }

        /// <summary>
        /// Node 0 is the slider head and any index at or past sliderRepeatCount is the tail. Middle
        /// nodes use sliderRepeatPoints when it holds enough entries, and otherwise the span is
        /// split evenly: start 1000, end 2000, 4 repeats, node 1 gives 250 per step and 1250.
        /// </summary>
        private static int GetSliderNodeTime(SliderOsu slider, int nodeIndex)
        {
            if (nodeIndex <= 0) return slider.StartTime;
            if (nodeIndex >= slider.sliderRepeatCount) return slider.EndTime;
            if (slider.sliderRepeatPoints != null && slider.sliderRepeatPoints.Count >= nodeIndex)
                return slider.sliderRepeatPoints[nodeIndex - 1];
            double tics = (double)(slider.EndTime - slider.StartTime) / slider.sliderRepeatCount;
            return slider.StartTime + (int)Math.Round(tics * nodeIndex);
        }

        /// <summary>
        /// Per-node sounds are used only when the slider is not unified and has a non-empty list;
        /// an out-of-range index falls back to the slider's overall SoundType.
        /// </summary>
        private static HitObjectSoundType GetSliderNodeSound(SliderOsu slider, int nodeIndex)
        {
            if (slider.unifiedSoundAddition || slider.SoundTypeList == null || slider.SoundTypeList.Count == 0)
                return slider.SoundType;
            if (nodeIndex >= 0 && nodeIndex < slider.SoundTypeList.Count)
                return slider.SoundTypeList[nodeIndex];
            return slider.SoundType;
        }
        private int ApplyToSelection(List<HitObject> selection)
        {
            // Build events for every hitsound on every selected object.
            // Slider nodes use the per-node sample list:
            // each node's own set (k if whistle or clap, else d) is its own gesture.
            var events = new List<SoundEvent>(selection.Count * 3);

            for (int i = 0; i < selection.Count; i++)
            {
                HitObject ho = selection[i];
                var slider = ho as SliderOsu;

                if (slider == null)
                {
                    events.Add(new SoundEvent
                    {
                        HitObject = ho,
                        Slider = null,
                        Time = ho.StartTime,
                        Sound = ho.SoundType,
                        SliderNodeIndex = -1
                    });
                    continue;
                }

                int nodes = slider.sliderRepeatCount;

                // Inclusive bound: a slider with sliderRepeatCount r yields r + 1 events, from
                // head (0) to tail (r).
                for (int n = 0; n <= nodes; n++)
                {
                    events.Add(new SoundEvent
                    {
                        HitObject = ho,
                        Slider = slider,
                        Time = GetSliderNodeTime(slider, n),
                        Sound = GetSliderNodeSound(slider, n),
                        SliderNodeIndex = n
                    });
                }
            }

            // Equal times are ordered by node index, so a circle (-1) comes before slider nodes at
            // the same time. Grouping below needs all events of one time to be adjacent.
            events.Sort((a, b) => a.Time == b.Time
                ? a.SliderNodeIndex.CompareTo(b.SliderNodeIndex)
                : a.Time.CompareTo(b.Time));

            // Group by exact timestamp — a time may target multiple objects.
            // Every object's hitsound at that time is merged into one gesture.
            var changedTimes = new Dictionary<int, bool>();
            int count = 0;

            // Carries whether the previous time group was kat, so the first plain group after a
            // kat run can switch the sample back to Drum.
            bool prevSoundIsKat = false;

            for (int i = 0; i < events.Count;)
            {
                int time = events[i].Time;

                bool current = false;
                int j = i;
                // Scans the run of events sharing this time; one kat sound anywhere in the run
                // makes the whole group kat.
                while (j < events.Count && events[j].Time == time)
                {
                    if (IsKatSound(events[j].Sound))
                        current = true;
                    j++;
                }

                // Writes a point at every kat group and at the first non-kat group after one; runs
                // of plain hits after that need no point. Example: don, kat, kat, don, don writes
                // at the 2nd, 3rd and 4th times only.
                if ((current || (!current && prevSoundIsKat)) && !changedTimes.ContainsKey(time))
                {
                    ControlPoint existing = GetEffectiveControlPointAt(time, AudioEngine.ControlPoints);

                    // The current sample set is kept and only the custom set changes; Drum is used
                    // when no point takes effect at this time.
                    SampleSet desiredSampleSet = existing != null
                        ? existing.sampleSet
                        : SampleSet.Drum;

                    CustomSampleSet desiredCustom = current
                        ? CustomSampleSet.Kat
                        : CustomSampleSet.Drum;

                    bool targetExisting = radTargetExisting.Checked;

                    ControlPoint applied;

                    // Only calls that really edit or add a point raise the count shown to the
                    // user.
                    if (EnsureTaikoPointAt(time, desiredCustom, desiredSampleSet, targetExisting, out applied))
                        count++;

                    changedTimes[time] = true;
                }

                prevSoundIsKat = current;
                i = j;
            }

            return count;
        }

        /// <summary>
        /// Sets the control point at <paramref name="time"/> to exactly the given state:
        ///   * Sample set.
        ///   * Taiko CustomSampleSet (1=Drum, 2=Kat).
        /// In "target existing only" mode the inherited point at this exact offset is modified.
        /// In new behavior mode the point in effect at time is cloned for the sampling change.
        /// Returns true when a point was changed or added; the edited point is passed out.
        /// </summary>
        private static bool EnsureTaikoPointAt(int time, CustomSampleSet desiredCustom,
            SampleSet desiredSampleSet, bool targetExistingOnly, out ControlPoint point)
        {
            point = null;

            var cps = AudioEngine.ControlPoints;
            // Without any control point there is nothing to edit or clone, so both modes report no
            // change.
            if (cps == null || cps.Count == 0)
                return false;

            if (targetExistingOnly)
            {
                // Expect a control point exactly at this offset.
                ControlPoint exact = GetExactInheritedAt(time, cps);
                // In this mode nothing is created: a time with no inherited point exactly on it is
                // skipped.
                if (exact == null)
                    return false;

                point = exact;

                // Returns true only if at least one field actually differed.
                bool changed = false;

                if (point.sampleSet != desiredSampleSet)
                {
                    point.sampleSet = desiredSampleSet;
                    changed = true;
                }

                if (point.customSamples != desiredCustom)
                {
                    point.customSamples = desiredCustom;
                    changed = true;
                }

                return changed;
            }

            // New behavior mode: find the timing point at time
            ControlPoint effective = GetEffectiveControlPointAt(time, cps);

            // Already matching
            if (effective != null &&
                !effective.timingChange &&
                effective.sampleSet == desiredSampleSet &&
                effective.customSamples == desiredCustom)
            {
                point = effective;
                return false;
            }

            // No effective point found
            if (effective == null)
                return false;

            // Inherited point already at this exact offset: update it in place
            if (effective.offset == time && !effective.timingChange)
            {
                point = effective;
                point.sampleSet = desiredSampleSet;
                point.customSamples = desiredCustom;
                return true;
            }

            // Clone effective point for new timing point
            ControlPoint clone = effective.Clone();
            clone.offset = time;
            clone.timingChange = false;
            clone.sampleSet = desiredSampleSet;
            clone.customSamples = desiredCustom;

            cps.Add(clone);
            // The list is re-sorted after the append so later lookups in this pass see the new
            // point in order.
            cps.Sort();

            point = clone;
            return true;
        }

        /// <summary>
        /// Finds an exact inherited point at this time if it exists.
        /// Looks for a control point exactly at time that isn't a timingChange.
        /// </summary>
        private static ControlPoint GetExactInheritedAt(int time, List<ControlPoint> cps)
        {
            // The int time is widened to double to compare with the double offsets.
            double offsetD = time;

            // Search backwards from the end for exact match
            for (int i = cps.Count - 1; i >= 0; i--)
            {
                ControlPoint cp = cps[i];
                if (cp.offset == offsetD && !cp.timingChange)
                    return cp;

                // Once we go before our time, no need to continue
                if (cp.offset < offsetD)
                    break;
            }

            // Fallback: scan forward for exact match
            for (int i = 0; i < cps.Count; i++)
            {
                if (cps[i].offset == offsetD && !cps[i].timingChange)
                    return cps[i];
            }

            return null;
        }

        /// <summary>
        /// Simulates what the engine will interpret at a given time:
        /// The effective sampling changes at the given time will be the latest effective cp
        /// with offset <= time.
        /// </summary>
        private static ControlPoint GetEffectiveControlPointAt(int time, List<ControlPoint> cps)
        {
            double offsetD = time;
            ControlPoint result = null;

            // Simulate forward pass: keep all points where offset <= time
            // Keep the latest one; in case of equal offsets prefer inherited over timingChange
            for (int i = 0; i < cps.Count; i++)
            {
                ControlPoint cp = cps[i];
                if (cp.offset > offsetD)
                    continue;

                if (result == null || cp.offset > result.offset)
                {
                    result = cp;
                }
                else if (cp.offset == result.offset && result.timingChange && !cp.timingChange)
                {
                    // Same offset, prefer the inherited point
                    result = cp;
                }
            }

            return result;
        }

        /// <summary>
        /// One hitsound at one time; SliderNodeIndex is -1 for non-slider objects and the node
        /// number for slider nodes.
        /// </summary>
        private struct SoundEvent
        {
            public HitObject HitObject;
            public SliderOsu Slider;
            public int Time;
            public HitObjectSoundType Sound;
            public int SliderNodeIndex;
        }

        #region Designer

        private void InitializeComponent()
        {
            this.groupTarget = new System.Windows.Forms.GroupBox();
            this.radTargetNew = new System.Windows.Forms.RadioButton();
            this.radTargetExisting = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();

            this.SuspendLayout();

            this.ClientSize = new System.Drawing.Size(300, 200);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Hitsound to Timing Point";

            // groupTarget.
            this.groupTarget.Text = "Target";
            this.groupTarget.Location = new System.Drawing.Point(12, 12);
            this.groupTarget.Size = new System.Drawing.Size(276, 115);
            this.groupTarget.Controls.AddRange(new System.Windows.Forms.Control[]
            {
                this.radTargetNew, this.radTargetExisting
            });

            // radTargetNew.
            this.radTargetNew.Text = "New Timing Point";
            this.radTargetNew.Location = new System.Drawing.Point(10, 25);
            this.radTargetNew.Size = new System.Drawing.Size(265, 25);
            this.radTargetNew.Checked = true;

            // radTargetExisting.
            this.radTargetExisting.Text = "Existing Timing Point";
            this.radTargetExisting.Location = new System.Drawing.Point(10, 50);
            this.radTargetExisting.Size = new System.Drawing.Size(265, 25);


            // buttonOK.
            this.buttonOK.Text = "OK";
            this.buttonOK.Location = new System.Drawing.Point(12, 143);
            this.buttonOK.Size = new System.Drawing.Size(135, 44);
            this.buttonOK.Click += new System.EventHandler(this.btnOK_Click);

            // buttonCancel.
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Location = new System.Drawing.Point(153, 143);
            this.buttonCancel.Size = new System.Drawing.Size(135, 44);
            this.buttonCancel.Click += new System.EventHandler(this.btnCancel_Click);

            this.Controls.Add(this.groupTarget);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
