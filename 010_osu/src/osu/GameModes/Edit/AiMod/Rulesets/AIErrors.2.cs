/*
 * Error checks. One report without a note is added when no background event exists. A two-note
 * report is added for each adjacent pair in the note list that shares a start time.
 */
using osu.GameModes.Edit.AIMod.Reports;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AIMod.Rulesets
{
    class AIErrors : AIModRuleset
    {
        public AIErrors(Editor editor)
            : base(editor)
        {

        }

        const float ERROR_FACTOR = 0.05f;
        const float MIN_SNAPPING_FACTOR = 0.01f;

        protected override void runAllRules()
        {
            if (editor.eventManager.backgroundEvent == null)
            {
                // This report counts as corrected once a background event exists.
                AIReport report = new AIReport(-1,Severity.Error, "Your beatmap has no background image.", -1,
                    () => { return editor.eventManager.backgroundEvent != null; });
                Reports.Add(report);
            }

            System.Collections.Generic.List<HitObject> hitObjects = editor.hitObjectManager.hitObjects;

            for (int i = 0; i < hitObjects.Count; i++)
            {
                // Only neighbours are compared, so three notes at one time produce two reports;
                // the i > 0 test keeps index 0 from reading before the list.
                if (i > 0 && hitObjects[i].StartTime == hitObjects[i - 1].StartTime)
                {
                    HitObject h1 = hitObjects[i - 1];
                    HitObject h2 = hitObjects[i];

                    AIReportTwoObjects report = new AIReportTwoObjects(h1, h2,
                        () =>
                        {
                            // This counts as corrected once either note is moved off the shared
                            // time.
                            return h1.StartTime != h2.StartTime;
                        },
                        Severity.Error, "These two objects are placed on the same time value", -1);
                    Reports.Add(report);
                }
            }
        }
    }
}
