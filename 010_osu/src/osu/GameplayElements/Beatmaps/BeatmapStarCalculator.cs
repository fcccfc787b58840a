/*
 * Assigns a beatmap a difficulty by testing it against rulesets from Expert down to Easy and
 * returning the first one whose requirements it meets. The rulesets sit in a static list shared by
 * every instance and built on first use. Each check receives the calculator, so a ruleset can read
 * its Beatmap and HitObjectManager and add to Reports. If no manager exists, one is loaded for
 * this run and disposed afterwards.
 */
using System.Collections.Generic;
using osu.GameModes.Edit.AiMod;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    public class BeatmapStarCalculator
    {
        internal static List<DifficultyRuleset> DifficultyRulesets;
        internal Beatmap Beatmap;
        internal HitObjectManager HitObjectManager;

        internal bool CollectReports;

        internal List<osu.GameModes.Edit.AiMod.AIReport> Reports = new List<osu.GameModes.Edit.AiMod.AIReport>();

        public BeatmapStarCalculator(Beatmap beatmap, bool collectReports)
        {
            Beatmap = beatmap;
            CollectReports = collectReports;
        }

        internal BeatmapDifficulty GetStars()
        {
            if(DifficultyRulesets == null)
                PopulateRulesets();

            // An existing manager instance is reused, so the file is loaded only when none exists.
            if (HitObjectManager.Instances.Count > 0) HitObjectManager = HitObjectManager.Instances[0];

            bool dispose = false;
            if (HitObjectManager == null)
            {
                dispose = true;

                BeatmapManager.Current = Beatmap;
                HitObjectManager = new HitObjectManagerOsu();
                HitObjectManager.LoadFile();
            }

            BeatmapDifficulty returnDifficulty = default(BeatmapDifficulty);

            if (CollectReports)
                Reports.Add(new osu.GameModes.Edit.AiMod.AIReport(osu.GameModes.Edit.AiMod.Severity.Info, @"Please note that difficulty reporting is still in testing stages and will change."));
            foreach (DifficultyRuleset d in DifficultyRulesets)
            {
                // The difficulty is assigned before the check, so if no ruleset passes, Easy, the
                // last one tried, is returned.
                returnDifficulty = d.Difficulty;
                if (d.CheckMapMeetsRequirements(this))
                    break;
            }

            // Only a manager created here is disposed; a borrowed instance stays alive.
            if (dispose)
            {
                HitObjectManager.Dispose();
                HitObjectManager = null;
            }

            return returnDifficulty;
        }

        static void PopulateRulesets()
        {
            DifficultyRulesets = new List<DifficultyRuleset>();

            DifficultyRulesets.Add(new DifficultyExpert());
            DifficultyRulesets.Add(new DifficultyInsane());
            DifficultyRulesets.Add(new DifficultyHard());
            DifficultyRulesets.Add(new DifficultyNormal());
            DifficultyRulesets.Add(new DifficultyEasy());
        }
    }
}
