/*
 * Gives style warnings about the editor's map: each object past combo number 24, mapped length
 * over four minutes, audio running over 100 seconds past the last object, too much or too frequent
 * kiai, and no preview point. Mapped length runs from the first object's start to the last
 * object's end. For an empty map both values stay zero, and the kiai checks compare against those
 * zeros.
 */
using System.Collections.Generic;
using System.Linq;
using osu.GameModes.Edit.AiMod.Reports;
using osu.GameplayElements.HitObjects;
using osu_common;
using osu.Audio;
using osu.GameplayElements.Beatmaps;

namespace osu.GameModes.Edit.AiMod.Rulesets
{
    internal class AIStyle : AiModRuleset
    {
        public AIStyle(Editor editor)
            : base(editor) { }

        public override AiModType Type => AiModType.Design;

        protected override void runAllRules()
        {
            List<HitObject> h = editor.hitObjectManager.hitObjects;

            for (int i = 0; i < h.Count; i++)
            {
                HitObject h1 = h[i];
                if (h1.ComboNumber > 24)
                {
                    // Every object numbered 25 or higher gets its own report, so a 30-object combo
                    // yields six.
                    Reports.Add(new AIReportOneObject(h1, () => h1.ComboNumber <= 24, Severity.Warning, "This combo is very long.  Consider splitting it up.", -1));
                }
            }
            
            int lastTime = 0;
            int mapTime = 0;

            if (h.Count > 0)
            {
                lastTime = h[h.Count - 1].EndTime;
                mapTime = lastTime - h[0].StartTime;

                if (mapTime > 240000)
                {
                    Reports.Add(new AIReport(-1, Severity.Warning, "Your beatmap is over 4 minutes long.  Consider shortening it.", -1, null));
                }

                if (AudioEngine.AudioLength - h[h.Count - 1].EndTime > 100000)
                {
                    Reports.Add(new AIReport(-1, Severity.Warning, "The mp3 you are using is a lot longer than the part which is mapped.  Consider cropping it to reduce filesize.", -1, null));
                }
            }
            
            List<ControlPoint> p = AudioEngine.TimingPoints;

            int kiaiSwitches = 0;
            int kiaiTime = 0;

            for (int i = 0; i < p.Count; i++)
            {
                ControlPoint p1 = p[i];
                // Each timing point covers the time until the next one, or until the last object's
                // end for the final point; spans of zero or negative length are skipped.
                int nextTime = (i == p.Count - 1) ? lastTime : (int)p[i + 1].offset;
                int thisTime = (int)p1.offset;

                if (nextTime - thisTime > 0)
                {
                    if (p1.kiaiMode == true)
                    {
                        kiaiTime += nextTime - thisTime;
                        // A switch is a kiai point that directly follows a non-kiai one, so a kiai
                        // first point is not counted.
                        if (i > 0 && p[i - 1].kiaiMode == false)
                        {
                            kiaiSwitches++;
                        }
                    }
                }
            }

            // With integer division, a 180000 ms map allows 45000 ms of kiai before warning.
            if (kiaiTime > mapTime / 4)
            {
                Reports.Add(new AIReport(-1, Severity.Warning, "More than 1/4 of the map is kiai time.  Consider reducing this.", -1, null));
            }

            const int kiai_switch_limit = 60000; //kiai switches per time.

            // A 150000 ms map allows two switches, so three warn; in a map under a minute, any
            // switch warns.
            if (kiaiSwitches > mapTime / kiai_switch_limit)
            {
                Reports.Add(new AIReport(-1, Severity.Warning, "Kiai time is toggled on more than once per mapped minute.  Consider reducing this.", -1, null));
            }

            if (BeatmapManager.Current.PreviewTime < 0)
            {
                Reports.Add(new AIReport(-1, Severity.Warning, "A preview point for this map is not set.  Consider setting one from the Timing menu.", -1, null));
            }
        }
    }
}
