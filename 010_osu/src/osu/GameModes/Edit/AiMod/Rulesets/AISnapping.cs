/*
 * Warns of each object whose start, or whose end for a slider or spinner, lies off the beat: more
 * than 1 ms from every 1/12 and every 1/16 division of the timing section in force. A map without
 * timing sections has no beat to snap to and gives no report.
 */
using System;
using osu.Audio;
using osu.GameModes.Edit.AiMod.Reports;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod.Rulesets
{
    internal class AISnapping : AiModRuleset
    {
        internal AISnapping(Editor editor)
            : base(editor) { }

        protected override void runAllRules()
        {
            if (AudioEngine.TimingPoints.Count == 0)
                return;

            foreach (HitObject h1 in editor.hitObjectManager.hitObjects)
            {
                if (!isSnapped(h1.StartTime))
                    Reports.Add(new AIReportOneObject(h1, () => isSnapped(h1.StartTime), Severity.Warning, "This object is not snapped to the beat.", -1));
                else if (h1.EndTime != h1.StartTime && !isSnapped(h1.EndTime))
                    Reports.Add(new AIReportOneObject(h1, () => isSnapped(h1.EndTime), Severity.Warning, "The end of this object is not snapped to the beat.", -1));
            }
        }

        private static bool isSnapped(int time)
        {
            return distanceToSnap(time, 12) <= 1 || distanceToSnap(time, 16) <= 1;
        }

        private static double distanceToSnap(int time, int divisor)
        {
            double offset = AudioEngine.beatOffsetAt(time);
            double length = AudioEngine.beatLengthAt(time) / divisor;
            double fromLower = (time - offset) % length;
            if (fromLower < 0)
                fromLower += length;
            return Math.Min(fromLower, length - fromLower);
        }
    }
}
