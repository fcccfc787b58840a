/*
 * Manual timing: the beats per minute and offset of the timing section in force (the first one before
 * it), typed in. OK writes them to that section, or adds a section when the beatmap has none.
 */
using System;
using System.Windows.Forms;
using osu.Audio;

namespace osu.Forms.Editor
{
    internal class TimingEntry : Form
    {
        private readonly NumericUpDown bpm = new NumericUpDown { Minimum = 1, Maximum = 10000, DecimalPlaces = 3, Top = 10, Left = 100 };
        private readonly NumericUpDown offset = new NumericUpDown { Minimum = -100000, Maximum = 10000000, Top = 40, Left = 100 };

        internal TimingEntry()
        {
            Text = @"Timing";
            Width = 260;
            Height = 150;
            int active = AudioEngine.activeTimingPoint;
            ControlPoint point = AudioEngine.TimingPoints.Count > 0 ? AudioEngine.TimingPoints[Math.Max(active, 0)] : null;
            bpm.Value = (decimal)(point != null && point.beatLength > 0 ? 60000 / point.beatLength : 120);
            offset.Value = (decimal)(point?.offset ?? AudioEngine.Time);
            Button ok = new Button { Text = @"OK", Top = 75, Left = 100, DialogResult = DialogResult.OK };
            Controls.Add(new Label { Text = @"BPM", Top = 12, Left = 10, AutoSize = true });
            Controls.Add(bpm);
            Controls.Add(new Label { Text = @"Offset (ms)", Top = 42, Left = 10, AutoSize = true });
            Controls.Add(offset);
            Controls.Add(ok);
            AcceptButton = ok;
            ok.Click += (sender, e) => apply(point);
        }

        private void apply(ControlPoint point)
        {
            if (point == null)
            {
                point = new ControlPoint();
                AudioEngine.TimingPoints.Add(point);
            }
            point.beatLength = 60000 / (double)bpm.Value;
            point.offset = (double)offset.Value;
            AudioEngine.TimingPoints.Sort((a, b) => a.offset.CompareTo(b.offset));
        }
    }
}
