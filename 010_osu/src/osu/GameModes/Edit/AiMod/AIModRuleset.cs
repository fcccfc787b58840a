/*
 * Base class for a set of editor checks. Subclasses add AIReport entries in runAllRules, and Run
 * clears, refills and returns the shared Reports list. The checks read hitObjects: the editor's, or
 * the list Run is given (the ranked-criteria difficulty runs the spacing check outside the editor).
 * The ImGui window's rules are made without the editor (they take the open one), tell the tab they
 * belong to (Type) and override RunAllRules, which gets the objects as the beatmap states them.
 */
using System.Collections.Generic;
using osu.GameModes.Edit.AIMod.Reports;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod
{
    internal abstract class AiModRuleset
    {
        protected readonly Editor editor;
        internal System.Collections.Generic.List<AIReport> Reports;
        protected List<HitObject> hitObjects;

        protected virtual void runAllRules()
        {
            RunAllRules(hitObjects.ConvertAll(h => (HitObjectBase)h));
        }

        internal AiModRuleset(Editor editor)
        {
            this.editor = editor;

            Reports = new System.Collections.Generic.List<AIReport>();
        }

        internal AiModRuleset()
            : this(Editor.Instance)
        {
        }

        public virtual AiModType Type => AiModType.Compose;

        protected virtual void RunAllRules(List<HitObjectBase> hitObjects)
        {
        }

        internal List<AIReport> Run(List<HitObjectBase> hitObjects)
        {
            return Run(hitObjects.ConvertAll(h => (HitObject)h));
        }

        internal System.Collections.Generic.List<AIReport> Run()
        {
            return Run(editor.hitObjectManager.hitObjects);
        }

        internal List<AIReport> Run(List<HitObject> hitObjects)
        {
            this.hitObjects = hitObjects;
            // Without this, each run would repeat reports from earlier runs.
            Reports.Clear();
            runAllRules();

            return Reports;
        }
    }
}
