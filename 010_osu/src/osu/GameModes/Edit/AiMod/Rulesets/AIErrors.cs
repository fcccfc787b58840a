/*
 * Scans the editor's map for hard errors: no background, neighboring objects under 10 ms apart, an
 * object after a spinner with no new combo, and more than three distinct slider speed multipliers.
 * Hit objects are checked in one pass in list order, with two flags carried between iterations for
 * the spinner rule. Each report's lambda turns true once its problem no longer holds; the slider
 * speed report has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Beatmaps;
using osu.Audio;
using Microsoft.Xna.Framework;
using osu.GameModes.Edit.AiMod.Reports;
using osu_common;

namespace osu.GameModes.Edit.AiMod.Rulesets
{
    internal class AIErrors : AiModRuleset
    {
        private const float ERROR_FACTOR = 0.05f;
        private const float MIN_SNAPPING_FACTOR = 0.01f;

        public AIErrors(Editor editor)
            :base(editor)
        {
        }

        protected override void runAllRules()
        {
            //Check that a background is set.
            if (editor.eventManager.backgroundEvent == null)
            {
                Reports.Add(new AIReport(-1, Severity.Error, "Your beatmap has no background image.", -1, () => editor.eventManager.backgroundEvent != null));
            }

            List<HitObject> h = editor.hitObjectManager.hitObjects;

            //Check spinner combo existance.
            bool isLastObjectSpinner = false;
            bool lastSpinnerPlacedOnNewCombo = false;

            for (int i = 0; i < h.Count; i++)
            {
                HitObject h1 = h[i];

                //Check that there are no objects too close together.
                if (i > 0 && h1.StartTime < h[i - 1].EndTime + 10)
                {
                    HitObject h0 = h[i - 1];
                    // Fires when an object starts under 10 ms after the previous one ends, e.g. an
                    // end at 1000 and a start at 1008; the attached check holds once the gap
                    // reaches 10 ms.
                    Reports.Add(new AIReportTwoObjects(h0, h1, () => h1.StartTime >= h0.EndTime + 10, Severity.Error, "These two objects are less than 10ms apart!", -1));
                }

                bool isSpinner = (h1 is Spinner);

                // Fires at the first non-spinner after a run of spinners when neither it nor any
                // spinner in the run starts a new combo, so a spinner and then a circle with no
                // new combos is reported.
                if (!isSpinner && isLastObjectSpinner && !lastSpinnerPlacedOnNewCombo && !h1.NewCombo)
                {
                    // i is at least 1 here, because isLastObjectSpinner is only set by an earlier
                    // iteration.
                    HitObject h2 = h[i - 1];
                    Reports.Add(new AIReportTwoObjects(h2, h1, () => h2.NewCombo || h1.NewCombo, Severity.Error, "There is no new combo after this spinner!", -1));
                }

                // The flag only latches inside a spinner run and clears at the next other object,
                // so one spinner with NewCombo anywhere in a run satisfies the rule.
                if (!isSpinner)
                    lastSpinnerPlacedOnNewCombo = false;
                else if (h1.NewCombo)
                    lastSpinnerPlacedOnNewCombo = true;

                isLastObjectSpinner = isSpinner;
            }

            //Check that more than 3 bpm multipliers are not added
            List<float> bpmMultipliers = new List<float>();

            foreach (ControlPoint p in AudioEngine.ControlPoints)
            {
                // Contains compares floats exactly, so 1.0 and 1.0001 count as two speeds.
                if (!bpmMultipliers.Contains(p.bpmMultiplier))
                    bpmMultipliers.Add(p.bpmMultiplier);
            }

            if (bpmMultipliers.Count > 3)
            {
                Reports.Add(new AIReport(-1, Severity.Error, "More than three unique slider speeds are used in this map.", -1, null));
            }
        }
    }
}
