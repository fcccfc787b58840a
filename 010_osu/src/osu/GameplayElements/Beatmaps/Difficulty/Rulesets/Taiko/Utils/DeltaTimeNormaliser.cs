/*
 * Maps each hit object to a smoothed delta time by clustering nearby delta times and replacing
 * every value with its cluster's median. Distinct delta times are sorted ascending and grouped. A
 * per-value median lookup is built, and then each hit object is keyed to the median for its own
 * delta time.
 */
using osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Preprocessing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace osu.GameplayElements.Beatmaps.Difficulty.Rulesets.Taiko.Utils
{
    static class DeltaTimeNormaliser
    {
        //Normalise times to the median of each group.
        public static Dictionary<TaikoDifficultyHitObject, double> Normalise(List<TaikoDifficultyHitObject> hitObjects, double marginOfError)
        {
            // compute the distinct set of delta tiems
            List<double> distinct =
                    hitObjects.Select(h => (double)h.DeltaTime)
                    .Distinct()
                    .OrderBy(d => d)
                    .ToList();

            // A value joins the current group only if it lies within marginOfError of that group's
            // first, smallest value, so a group never spans more than the margin. Example with
            // margin 5 and values 100, 102, 105, 200: the groups are [100, 102, 105] and [200].
            List<List<double>> groups =
                    new List<List<double>>();

            List<double> currentGroup = null;
            foreach (double d in distinct)
            {
                if (currentGroup != null && Math.Abs(d - currentGroup[0]) <= marginOfError)
                {
                    currentGroup.Add(d);
                }
                else
                {
                    currentGroup = new List<double>();
                    currentGroup.Add(d);
                    groups.Add(currentGroup);
                }
            }

            Dictionary<double, double> medianLookup =
                new Dictionary<double, double>();

            foreach (List<double> group in groups)
            {
                group.Sort();
                // For an odd count the middle element is used, so [100, 102, 105] gives 102. For
                // an even count the two middle elements are averaged, so [100, 104] gives 102.
                int half = group.Count / 2;
                double median = group.Count % 2 == 1 ? group[half] : (group[half - 1] + group[half]) / 2;
                foreach (double d in group)
                    medianLookup[d] = median;
            }

            // ToDictionary throws if the same hit object appears twice in the input list.
            return
                    hitObjects.ToDictionary(
                    h => h,
                    h =>
                    {
                        double median;
                        if (medianLookup.TryGetValue(h.DeltaTime, out median))
                            return median;
                        return h.DeltaTime;
                    });

        }
    }
}
