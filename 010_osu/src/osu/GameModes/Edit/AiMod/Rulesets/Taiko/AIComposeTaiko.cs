/*
 * Compose-tab ruleset for Taiko whose rule pass is empty, so it adds no compose reports of its
 * own.
 */
using System.Collections.Generic;
using osu.GameplayElements.HitObjects;

namespace osu.GameModes.Edit.AiMod.Rulesets.Taiko
{
    internal class AIComposeTaiko : AiModRuleset
    {
        public override AiModType Type => AiModType.Compose;

        public AIComposeTaiko()
        {
        }

        protected override void RunAllRules(List<HitObjectBase> hitObjects)
        {
        }
    }
}
