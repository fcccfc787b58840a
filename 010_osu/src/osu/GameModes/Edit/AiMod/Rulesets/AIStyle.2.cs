/*
 * Style warnings for the whole map: overlong combos, a long mapped length, a long unmapped audio
 * tail, heavy or frequently toggled kiai, and no preview point. Mapped length runs from the first
 * note's start to the last note's end, and it is the base for both kiai limits.
 */
using osu.Audio;
using osu.GameModes.Edit.AIMod.Reports;
using osu.GameplayElements.Beatmaps;

namespace osu.GameModes.Edit.AIMod.Rulesets
{
    class AIStyle : AIModRuleset
    {
        public AIStyle(Editor editor)
            : base(editor)
        {

        }

        protected override void runAllRules()
        {
            System.Collections.Generic.List<GameplayElements.HitObjects.HitObject> hitObjects = editor.hitObjectManager.hitObjects;
            
            for (int i = 0; i < hitObjects.Count; i++)
            {
                GameplayElements.HitObjects.HitObject h1 = hitObjects[i];
                
                //combo numbers
                if (h1.ComboNumber > 24)
                {
                    AIReportOneObject report = new AIReportOneObject(h1, () => { return h1.ComboNumber <= 24; },
                           Severity.Warning, "This combo is very long.  Consider splitting it up.", -1);
                    Reports.Add(report);
                }
            }
            
            //Check general metrics
            int lastObjectTime = 0;
            int totalTimeMapped = 0;
            
            if (hitObjects.Count > 0)
            {
                lastObjectTime = hitObjects[hitObjects.Count - 1].EndTime;
                totalTimeMapped = lastObjectTime - hitObjects[0].StartTime;

                // 240000 is four minutes counted in milliseconds.
                if (totalTimeMapped > 240000)
                {
                    AIReport report = new AIReport(-1, Severity.Warning, "Your beatmap is over 4 minutes long.  Consider shortening it.", -1, null);
                    Reports.Add(report);
                }

                // This measures from the last note's end, not from the mapped length, so a lead-in
                // before the first note is ignored.
                if (AudioEngine.AudioLength - hitObjects[hitObjects.Count - 1].EndTime > 100000)
                {
                    AIReport report = new AIReport(-1, Severity.Warning, "The mp3 you are using is a lot longer than the part which is mapped.  Consider cropping it to reduce filesize.", -1, null);
                    Reports.Add(report);
                }
            }

            //Check kiai metrics
            System.Collections.Generic.List<ControlPoint> timing = AudioEngine.TimingPoints;

            int numKiaiToggles = 0;
            int lengthKiaiTrue = 0;
            for (int i = 0; i < timing.Count; i++)
            {
                ControlPoint p = timing[i];
                // Each point's section lasts until the next point, and the last section is cut at
                // the last note's end.
                int pEnd = (i == timing.Count - 1) ? lastObjectTime : (int)timing[i + 1].offset;
                int pBegin = (int)p.offset;

                // Empty or negative sections, such as a last point placed after the last note, add
                // nothing.
                if (pEnd - pBegin > 0 && p.kiaiMode)
                {
                    lengthKiaiTrue += pEnd - pBegin;

                    // Only a kiai section after a non-kiai point counts as a toggle, so kiai on
                    // the first point does not.
                    if (i > 0 && !timing[i - 1].kiaiMode)
                        numKiaiToggles++;
                }
            }

            // For example, a mapped length of 120000 with 40000 of kiai exceeds the 30000 limit.
            if (lengthKiaiTrue > totalTimeMapped / 4)
            {
                AIReport report = new AIReport(-1, Severity.Warning, "More than 1/4 of the map is kiai time.  Consider reducing this.", -1, null);
                Reports.Add(report);
            }

            // This is integer division: 150000 mapped allows 2 toggles, and under a minute allows
            // none.
            if (numKiaiToggles > totalTimeMapped / 60000)
            {
                AIReport report = new AIReport(-1, Severity.Warning, "Kiai time is toggled on more than once per mapped minute.  Consider reducing this.", -1, null);
                Reports.Add(report);
            }
            
            // A negative preview time means none is set.
            if (BeatmapManager.Current.PreviewTime < 0)
            {
                AIReport report = new AIReport(-1, Severity.Warning, "A preview point for this map is not set.  Consider setting one from the Timing menu.", -1, null);
                Reports.Add(report);
            }

        }
    }
}
