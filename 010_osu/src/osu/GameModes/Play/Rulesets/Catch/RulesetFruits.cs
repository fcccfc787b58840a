/*
 * The fruits mode: its objects fall to the catcher, which judges them (HitObjectManagerFruits); the player
 * keeps HP, combo and score as in the other modes.
 */
using System.Collections.Generic;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.Input;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Play.Rulesets.Catch
{
    internal class RulesetFruits : Ruleset
    {
        internal RulesetFruits(Player player)
            : base(player)
        {
        }

        internal override HitObjectManager CreateHitObjectManager()
        {
            return new HitObjectManagerFruits();
        }

        /// <summary>
        /// Moves the cursor, and with it the catcher, under each fruit and droplet as it lands.
        /// </summary>
        internal override void CreateAutoplayReplay()
        {
            InputManager.ReplayScore.replay = new List<bReplayFrame> { new bReplayFrame(-100000, 256, 0, pButtonState.None) };
            foreach (HitObject h in hitObjectManager.hitObjects)
                InputManager.ReplayScore.replay.Add(new bReplayFrame(h.StartTime, h.Position.X, 0, pButtonState.None));
        }
    }
}
