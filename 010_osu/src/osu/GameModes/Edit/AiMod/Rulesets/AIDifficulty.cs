/*
 * Runs the star calculator over the current beatmap and copies the reports it holds into this
 * ruleset's list, reading them only after GetStars has run.
 */
using System.Collections.Generic;

using osu.GameplayElements.Beatmaps;
using osu_common;

namespace osu.GameModes.Edit.AiMod.Rulesets
{
    public class AIDifficulty : AiModRuleset
    {
        public AIDifficulty(Editor editor)
            : base(editor) { }

        protected override void runAllRules()
        {
            BeatmapStarCalculator d = new BeatmapStarCalculator(BeatmapManager.Current, true);
            d.GetStars();

            Reports.AddRange(d.Reports);
        }
    }
}
