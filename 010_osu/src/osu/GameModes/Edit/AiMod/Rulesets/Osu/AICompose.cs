/*
 * The compose checks of the standard mode: the built rules for hard errors and for objects off the
 * beat, run over the same objects, their reports in one list.
 */
using System.Collections.Generic;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod.Rulesets.Osu
{
    internal class AICompose : AiModRuleset
    {
        protected override void runAllRules()
        {
            Reports.AddRange(new AIErrors(editor).Run(hitObjects));
            Reports.AddRange(new AISnapping(editor).Run(hitObjects));
        }
    }
}
