/*
 * Runs the star calculator over the current beatmap and copies the reports it holds into this
 * ruleset's list, reading them only after GetStars has run. Its findings are of the difficulty's
 * settings, listed with the meta checks.
 */
using System.Collections.Generic;

using osu.GameplayElements.Beatmaps;
using osu_common;

namespace osu.GameModes.Edit.AiMod.Rulesets
{
    internal class AIDifficulty : AiModRuleset
    {
        public AIDifficulty(Editor editor)
            : base(editor) { }

        public override AiModType Type => AiModType.Meta;

        protected override void runAllRules()
        {
            BeatmapStarCalculator d = new BeatmapStarCalculator(BeatmapManager.Current, true);
            d.GetStars();

            Reports.AddRange(d.Reports);
        }
    }
}
