/*
 * Files an Info-severity report on a pair of hit objects, prefixing the condition text with the
 * difficulty and passing no correction callback.
 */
using osu.GameplayElements.HitObjects;
using osu_common;

namespace osu.GameModes.Edit.AiMod.Reports
{
    public class AIReportDifficultyTwoObjects : AIReportTwoObjects
    {
        internal AIReportDifficultyTwoObjects(BeatmapDifficulty difficulty, string condition, HitObject h1, HitObject h2)
            : base(h1, h2, null, Severity.Info, difficulty + " criteria: " + condition, 0) { }
    }
}
