/*
 * Judges whether a beatmap goes past the limits of one difficulty level. Each subclass supplies
 * the limit values through abstract properties, and CheckMapMeetsRequirements applies them in a
 * fixed order. Map-wide settings come first: circle size, overall difficulty, HP drain, spacing
 * report count and slider velocity. Then each hit object is compared with the one before it. A
 * result of true means at least one limit was crossed. When the calculator is not collecting
 * reports, the first crossing returns at once; otherwise every crossing adds a report and checking
 * continues.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using osu.Audio;
using osu.GameModes.Edit;
using osu.GameModes.Edit.AiMod;
using osu.GameModes.Edit.AiMod.Reports;
using osu.GameplayElements.HitObjects;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public abstract class DifficultyRuleset
    {
        internal abstract BeatmapDifficulty Difficulty { get; }

        /// <summary>
        /// Each limit is an upper bound on a map value or a lower bound on a time. For circle size,
        /// overall difficulty, drain rate, combo count, spinner length and the three time limits,
        /// zero switches the check off. The spacing count and the two velocity limits have no such
        /// guard.
        /// </summary>
        protected abstract int minimumCircleSize { get; }
        protected abstract int minimumOverallDifficulty { get; }
        protected abstract int minimumDrainRate { get; }
        protected abstract float minimumSliderVeocity { get; }
        protected abstract float minimumSliderVeocityNotes { get; }
        protected abstract int minimumComboCount { get; }
        protected abstract int maxSpinnerLength { get; }
        protected abstract int maxTimeAfterSpinner { get; }
        protected abstract int maxTimeBetweenObjects { get; }
        protected abstract int maxTimeBetweenStreamingObjects { get; }
        protected abstract int minNumberOfSpacingInfringements { get; }

        /// <summary>
        /// Number of sequential objects which need to be separated closer than maxTimeBetweenStreamingObjects to form a stream
        /// </summary>
        protected virtual int streamLength { get { return 3; } }

        /// <summary>
        /// Besides bsc, the method reads the global AudioEngine.ControlPoints and Editor.Instance,
        /// so both must belong to the map being checked.
        /// </summary>
        internal virtual bool CheckMapMeetsRequirements(BeatmapStarCalculator bsc)
        {
            Beatmap beatmap = bsc.Beatmap;
            bool insane = false;

            // msPerBeat is 120 divided by BPM: 1.0 at 120 BPM and about 0.667 at 180 BPM. Both
            // velocity checks divide by it, so a higher BPM lowers the allowed multiplier.
            double msPerBeat = 120d / beatmap.BeatsPerMinute;

            // A setting is reported only when it is strictly above its limit. For example, at Hard
            // a circle size of 5 passes and 6 is reported.
            if (minimumCircleSize > 0 && beatmap.DifficultyCircleSize > minimumCircleSize)
            {
                // Without report collection, the first crossed limit decides the result, and all
                // later checks, including the costly per-object loop, are skipped.
                if (!bsc.CollectReports)
                    return true;

                bsc.Reports.Add(new AIReportDifficulty(Difficulty, string.Format("Circle Size {0} is greater than {1}.", beatmap.DifficultyCircleSize, minimumCircleSize)));
                insane = true;
            }

            if (minimumOverallDifficulty > 0 && beatmap.DifficultyOverall > minimumOverallDifficulty)
            {
                if (!bsc.CollectReports)
                    return true;

                bsc.Reports.Add(new AIReportDifficulty(Difficulty, string.Format("Overall difficulty {0} is greater than {1}.", beatmap.DifficultyOverall, minimumOverallDifficulty)));
                insane = true;
            }

            if (minimumDrainRate > 0 && beatmap.DifficultyHpDrainRate > minimumDrainRate)
            {
                if (!bsc.CollectReports)
                    return true;

                bsc.Reports.Add(new AIReportDifficulty(Difficulty, string.Format("HP Drain Rate {0} is greater than {1}.", beatmap.DifficultyHpDrainRate, minimumDrainRate)));
                insane = true;
            }


            // Runs the editor's spacing rules over all hit objects and uses only the number of
            // reports they return. The individual spacing reports are not added to bsc.Reports.
            int spacingReports = new GameModes.Edit.AiMod.Rulesets.AISpacing(Editor.Instance).Run(bsc.HitObjectManager.hitObjects).Count;
            if (spacingReports > minNumberOfSpacingInfringements)
            {
                if (!bsc.CollectReports)
                    return true;

                bsc.Reports.Add(new AIReportDifficulty(Difficulty, string.Format("{0} spacing infringements is greater than {1}.", spacingReports, minNumberOfSpacingInfringements)));
                insane = true;
            }


            // The test is equivalent to multiplier × BPM / 120 > limit. For example, at Normal
            // (limit 2.0) and 180 BPM, a multiplier of 1.4 gives 2.1 and is reported. The message
            // shows the allowed multiplier, 2.0 × 0.667 ≈ 1.33.
            if (beatmap.DifficultySliderMultiplier / msPerBeat > minimumSliderVeocity)
            {
                if (!bsc.CollectReports)
                    return true;

                bsc.Reports.Add(new AIReportDifficulty(Difficulty, string.Format("Slider Velocity multiplier {0} is greater than {1}.", beatmap.DifficultySliderMultiplier, System.Math.Round(minimumSliderVeocity * msPerBeat, 2))));
                insane = true;
            }
            else
            {
                // Picks the control point with the smallest positive bpmMultiplier. Dividing by it
                // gives the largest quotient among them. This runs only when the base velocity
                // passed, so at most one velocity report is made.
                ControlPoint test = null;
                foreach (ControlPoint c in AudioEngine.ControlPoints)
                    if (c.bpmMultiplier > 0 && (test == null || c.bpmMultiplier < test.bpmMultiplier))
                        test = c;

                // Example: multiplier 1.4, msPerBeat 1.0 and a smallest bpmMultiplier of 0.5 give
                // 2.8. This exceeds Normal's 2.0, and the reported limit is 2.0 × 1.0 × 0.5 = 1.0.
                if (test != null && beatmap.DifficultySliderMultiplier / msPerBeat / test.bpmMultiplier > minimumSliderVeocity)
                {
                    if (!bsc.CollectReports)
                        return true;

                    bsc.Reports.Add(new AIReportDifficulty(Difficulty, string.Format("Slider Velocity multiplier {0} is greater than {1} during inheriting section ({2}x).", beatmap.DifficultySliderMultiplier, System.Math.Round(minimumSliderVeocity * msPerBeat * test.bpmMultiplier, 2), test.bpmMultiplier)));
                    insane = true;
                }
            }

            // The previous object in list order. All gap, stream, spinner and distance checks
            // compare against it, so the hit object list must be sorted by time.
            HitObject lastHitobject = null;

            // Holds the current run of closely spaced objects. The run is reported and emptied
            // when it breaks.
            List<HitObject> stream = new List<HitObject>();

            for (int i = 0; i < bsc.HitObjectManager.hitObjectsCount; i++)
            {
                HitObject h = bsc.HitObjectManager.hitObjects[i];

                // Reports each combo separately, once at its last object, whenever that object's
                // number reaches the limit.
                if (minimumComboCount > 0 &&
                    h.LastInCombo && h.ComboNumber >= minimumComboCount)
                {
                    if (!bsc.CollectReports)
                        return true;

                    bsc.Reports.Add(new AIReportDifficultyOneObject(Difficulty, string.Format("Highest combo length of {0} is greater than {1}.", h.ComboNumber, minimumComboCount), h));
                    insane = true;
                }

                // Every spinner shorter than the limit gets its own report.
                if (maxSpinnerLength > 0 && h is Spinner && h.Length < maxSpinnerLength)
                {
                    if (!bsc.CollectReports)
                        return true;

                    bsc.Reports.Add(new AIReportDifficultyOneObject(Difficulty, string.Format("Shortest spinner length {0}ms is less than {1}ms.", h.Length, maxSpinnerLength), h));
                    insane = true;
                }

                if (lastHitobject != null)
                {
                    // Measured from the end of the previous object, so the gap is negative when
                    // objects overlap, and a negative gap is below every positive time limit.
                    int timeBetweenObjects = h.StartTime - lastHitobject.EndTime;

                    if (maxTimeBetweenObjects != 0 && timeBetweenObjects < maxTimeBetweenObjects)
                    {
                        if (!bsc.CollectReports)
                            return true;

                        bsc.Reports.Add(new AIReportDifficultyTwoObjects(Difficulty, string.Format("Two objects exist {0}ms apart (less than {1}ms).", timeBetweenObjects, maxTimeBetweenObjects), lastHitobject, h));
                        insane = true;
                    }

                    // The last object never extends a run. Reaching it always takes the else
                    // branch, which flushes any pending stream.
                    if (maxTimeBetweenStreamingObjects != 0 &&
                        timeBetweenObjects < maxTimeBetweenStreamingObjects && i < bsc.HitObjectManager.hitObjectsCount - 1)
                    {
                        // When a run starts, the previous object is added first, because it is the
                        // start of the first close gap.
                        if (stream.Count == 0)
                            stream.Add(lastHitobject);

                        stream.Add(h);
                    }
                    else
                    {
                        // A run needs more than streamLength objects, which is at least four by
                        // default. Example at Normal (limit 250 ms): gaps of 100, 100, 100 then
                        // 300 ms build a run of four, and the 300 ms gap reports it.
                        if (stream.Count > streamLength)
                        {
                            if (!bsc.CollectReports)
                                return true;

                            // Only the gap between the first two objects of the run is shown. The
                            // report time is set to the start of the run.
                            AIReport report = new AIReportDifficulty(Difficulty, string.Format("A stream exists with {0} objects {1}ms apart (less than {2}ms).", stream.Count, stream[1].StartTime - stream[0].EndTime, maxTimeBetweenStreamingObjects));

                            report.Time = stream[0].StartTime;
                            report.RelatedHitObjects.AddRange(stream);

                            bsc.Reports.Add(report);
                            insane = true;
                        }

                        // Cleared on every broken gap, whether or not a report was made, so runs
                        // never merge across a wide gap.
                        stream.Clear();
                    }

                    // Only the object right after a spinner is checked.
                    if (maxTimeAfterSpinner > 0 && lastHitobject is Spinner && timeBetweenObjects < maxTimeAfterSpinner)
                    {
                        if (!bsc.CollectReports)
                            return true;

                        bsc.Reports.Add(new AIReportDifficultyTwoObjects(Difficulty, string.Format("Note exists {0}ms after spinner (less than {1}ms).", timeBetweenObjects, maxTimeAfterSpinner), lastHitobject, h));
                        insane = true;
                    }

                    double distance = Vector2.Distance(h.Position, lastHitobject.EndPosition);
                    // The allowed distance grows with the gap, the BPM and the note velocity
                    // limit. At Normal (4.2) and 120 BPM, a 500 ms gap allows 0.5 × 100 × 1 × 4.2
                    // = 210 units. A negative gap makes the allowance negative.
                    double maxDistance = timeBetweenObjects / 1000.0f * 100 * (1 / msPerBeat) * minimumSliderVeocityNotes;


                    // A spinner as the current object is exempt. A spinner as the previous object
                    // is still measured from its end position.
                    if (!(h is Spinner) && distance > maxDistance)
                    {
                        if (!bsc.CollectReports)
                            return true;

                        // The suggested cut is the share of distance above the allowance. For
                        // example, a distance of 300 against 210 gives (1 − 0.7) × 100 = 30%.
                        bsc.Reports.Add(new AIReportDifficultyTwoObjects(Difficulty, string.Format("Two hitobjects are too far apart (reduce by ~{0}%).", (int)((1 - maxDistance / distance) * 100)), lastHitobject, h));
                        insane = true;
                    }
                }

                lastHitobject = h;
            }

            // False only if no check fired. Without report collection, this line is reached only
            // in that case.
            return insane;
        }
    }
}
