/*
 * Warns when spacing inside a combo drifts, measuring each gap as distance per millisecond between
 * consecutive objects. Each combo's first usable pair sets a baseline, and later pairs in that
 * combo are compared with the baseline rather than with their neighbors. Taiko maps are skipped,
 * and pairs whose second object is a new combo or a spinner are ignored.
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
    internal class AISpacing : AiModRuleset
    {
        private const float ERROR_FACTOR = 0.05f;
        private const float MIN_SPACING_FACTOR = 0.01f;

        public AISpacing(Editor editor)
            :base(editor)
        {
        }

        protected override void runAllRules()
        {
            checkComboSpacing();
        }


        private void checkComboSpacing()
        {
            //distance per ms
            if (BeatmapManager.Current.PlayMode == PlayModes.Taiko)
                return;

            List<HitObject> h = hitObjects;

            // Starting at zero makes the first usable pair the baseline.
            float lastSpacingFactor = 0;
            HitObject lastH1 = null;
            HitObject lastH2 = null;

            for (int i = 0; i < h.Count; i++)
            {
                bool isLastObject = (i == h.Count - 1);

                HitObject h1 = h[i];
                HitObject h2 = isLastObject ? null : h[i + 1];

                if (!isLastObject && !h2.NewCombo && !(h2 is Spinner))
                {
                    float spacingFactor = getSpacingFactor(h1, h2);

                    // The baseline is also replaced while it is below MIN_SPACING_FACTOR, e.g.
                    // stacked objects with zero distance, so the next pair takes over.
                    if (h1.NewCombo || lastSpacingFactor < MIN_SPACING_FACTOR)
                    {
                        lastSpacingFactor = spacingFactor;
                        lastH1 = h1;
                        lastH2 = h2;
                    }
                    else if (lastSpacingFactor > MIN_SPACING_FACTOR && spacingFactor > MIN_SPACING_FACTOR && Math.Abs(spacingFactor - lastSpacingFactor) > ERROR_FACTOR)
                    {
                        // A pair is flagged only when both factors exceed 0.01 and differ by more
                        // than 0.05: with a baseline of 0.30, a pair at 0.40 is too far, while one
                        // at 0.32 passes. These loop locals freeze the baseline for the lambda,
                        // which would otherwise see later changes to lastH1 and lastH2.
                        HitObject lh1 = lastH1;
                        HitObject lh2 = lastH2;
                        AIReportTwoObjects r = new AIReportTwoObjects(h1, h2, () => Math.Abs(getSpacingFactor(h1, h2) - getSpacingFactor(lh1, lh2)) < ERROR_FACTOR, Severity.Warning, spacingFactor < lastSpacingFactor ? "This object is too close to the previous object." : "This object is too far from the previous object.", 82809);
                        Reports.Add(r);
                    }
                }
            }
        }
        
        private static float getSpacingFactor(HitObject h1, HitObject h2)
        {
            // For example, 100 units from the first object's end to the second's start over a 250
            // ms gap gives 0.4.
            return Vector2.Distance(h1.EndPosition, h2.Position) / (h2.StartTime - h1.EndTime);
        }
    }
}
