/*
 * Base class for a set of editor checks. Subclasses add AIReport entries in runAllRules, and Run
 * clears, refills and returns the shared Reports list.
 */
using osu.GameModes.Edit.AIMod.Reports;

namespace osu.GameModes.Edit.AiMod
{
    internal abstract class AiModRuleset
    {
        protected readonly Editor editor;
        internal System.Collections.Generic.List<AIReport> Reports;

        protected abstract void runAllRules();

        internal AiModRuleset(Editor editor)
        {
            this.editor = editor;

            Reports = new System.Collections.Generic.List<AIReport>();
        }

        internal System.Collections.Generic.List<AIReport> Run()
        {
            // Without this, each run would repeat reports from earlier runs.
            Reports.Clear();
            runAllRules();

            return Reports;
        }
    }
}
