/*
 * Info-level report tied to one hit object, with no recheck lambda, a last argument of 0, and the
 * message "difficulty criteria: condition".
 */
using osu_common;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod.Reports
{
    public class AIReportDifficultyOneObject : AIReportOneObject
    {
        internal AIReportDifficultyOneObject(BeatmapDifficulty difficulty, string condition, HitObject h1)
            : base(h1, null, Severity.Info, difficulty.ToString() + " criteria: " + condition, 0)
        { }
    }
}
