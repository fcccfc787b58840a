/*
 * Info-level report whose message is the difficulty's name followed by " criteria: " and the given
 * condition.
 */
using osu_common;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod.Reports
{
    public class AIReportDifficulty : AIReport
    {
        internal AIReportDifficulty(BeatmapDifficulty difficulty, string condition)
            : base(Severity.Info, difficulty.ToString() + " criteria: " + condition)
        { }
    }
}
