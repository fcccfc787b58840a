/*
 * The fruits mode: its objects fall to the catcher, which judges them (HitObjectManagerFruits); the player
 * keeps HP, combo and score as in the other modes.
 */
using osu.GameplayElements;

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
    }
}
