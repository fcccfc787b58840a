/*
 * Walks consecutive note pairs within each combo and keeps the first pair's distance-per-time as a
 * reference. It adds a two-note warning for each later pair whose spacing differs from that
 * reference by more than the tolerance.
 */
using osu.GameplayElements.HitObjects;
using osu.GameModes.Edit.AIMod.Reports;
using System;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Edit.AIMod.Rulesets
{
    class AISpacing : AIModRuleset
    {
        /// <summary>
        /// The allowed absolute difference between two spacing factors.
        /// </summary>
        const float ERROR_FACTOR = 0.05f;
        /// <summary>
        /// Spacing below this counts as stacked: a reference below it is replaced by the next pair,
        /// and a pair at or below it is never flagged.
        /// </summary>
        const float MIN_SPACING_FACTOR = 0.01f;

        public AISpacing(Editor editor)
            : base(editor)
        {

        }

        protected override void runAllRules()
        {
            checkComboSpacing();
        }

        void checkComboSpacing()
        {
            System.Collections.Generic.List<HitObject> hitObjects = editor.hitObjectManager.hitObjects;

            //check combo-to-combo spacing.
            float latestComboToComboSpacingFactor = 0;
            HitObject latestCombo1 = null;
            HitObject latestCombo2 = null;

            for (int i = 0; i < hitObjects.Count; i++)
            {
                bool lastObject = (i == hitObjects.Count - 1);

                HitObject h1 = hitObjects[i];
                HitObject h2 = lastObject ? null : hitObjects[i + 1];

                // Pairs that cross into a new combo are skipped, so each combo is judged on its
                // own.
                if (!lastObject && !h2.NewCombo)
                {
                    float spacing = getSpacingFactor(h1, h2);

                    // A combo's first pair, or any pair after a stacked reference, becomes the new
                    // reference instead of being checked.
                    if (h1.NewCombo || latestComboToComboSpacingFactor < MIN_SPACING_FACTOR)
                    {
                        latestComboToComboSpacingFactor = spacing;
                        latestCombo1 = h1;
                        latestCombo2 = h2;
                    }
                    else if (latestComboToComboSpacingFactor > MIN_SPACING_FACTOR && spacing > MIN_SPACING_FACTOR &&
                             Math.Abs(spacing - latestComboToComboSpacingFactor) > ERROR_FACTOR)
                    {
                        HitObject l1 = latestCombo1;
                        HitObject l2 = latestCombo2;

                        // The fix test recomputes both pairs' spacing each time it is called, so
                        // moving either pair can clear the warning.
                        AIReportTwoObjects report = new AIReportTwoObjects(h1, h2,
                            () => { return Math.Abs(getSpacingFactor(h1, h2) - getSpacingFactor(l1, l2)) < ERROR_FACTOR; },
                            Severity.Warning,
                            spacing < latestComboToComboSpacingFactor
                                ? "This object is too close to the previous object."
                                : "This object is too far from the previous object.", 82809);
                        Reports.Add(report);
                    }
                }
            }
        }

        static float getSpacingFactor(HitObject h1, HitObject h2)
        {
            float deltaX = Vector2.Distance(h1.EndPosition, h2.Position);
            float deltaT = h2.StartTime - h1.EndTime;
            // For example, 100 units between h1's end and h2's start over 200 time units gives
            // 0.5.
            return deltaX / deltaT;
        }
    }
}
